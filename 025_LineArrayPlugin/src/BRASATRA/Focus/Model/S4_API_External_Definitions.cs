/*
 * Declares enumerations shared with the host model. Flag sets say which parts of an audience area
 * or zone changed, and the others give the stage of a project change, system definition kinds,
 * line array element properties and message severities.
 */
using System;

namespace BRASATRA.Focus.Model
{
    #region Export Declarations


    [Flags]
    public enum AudienceAreaChangedTypes
    {
        None = 0,
        ChangeInProgress = 1,
        Metadata = 2,
        Location = 4,
        Earheight = 8,
        CanBeRemoved = 16,
        /// <summary>
        /// 12 is Location (4) | Earheight (8), so it marks exactly those two changes.
        /// </summary>
        ForwardedByAudienceZoneProfile = 12,
        /// <summary>
        /// 65534 is 0xFFFE, every bit from 2 to 32768, so All includes each named change except
        /// ChangeInProgress (1).
        /// </summary>
        All = 65534
    }

    [Flags]
    public enum AudienceZoneChangedTypes
    {
        None = 0,
        ChangeInProgress = 1,
        Metadata = 2,
        Position = 4,
        Orientation = 8,
        Size = 16,
        Profile = 32,
        ProfileAreaRemoved = 64,
        /// <summary>
        /// As in AudienceAreaChangedTypes, 65534 leaves out only ChangeInProgress.
        /// </summary>
        All = 65534
    }

    public enum ProjectChangedStage
    {
        None = 0,
        DrawingObject = 1,
        FinishedDrawing = 2,
        MouseMove = 3,
        MouseLeave = 4,
        ClickOnly = 5,
        Drag = 6,
        FinishedDragging = 7,
        FromGUI = 8,
        SelectedFromGUIShowObjectList = 9,
        SelectedFromGUIHideObjectList = 10,
        ExplicitShowObjectProperties = 11
    }

    public enum SystemDefinitionType
    {
        /// <summary>
        /// Numbering starts at 1, so a default (0) value matches no member.
        /// </summary>
        Unknown = 1,
        Loudspeaker = 2,
        Linearray = 3,
        Cluster = 4,
        Invalid = 5,
        /// <summary>
        /// CredentialTileBase.IsLocked's names for the three kinds of sound source: a tile of one
        /// counts as locked, and the source made from it has its plan outline (GetPath).
        /// </summary>
        Amplifier = Loudspeaker,
        PowerController = Linearray,
        VirtualNode = Cluster
    }
    #endregion
}

namespace BRASATRA.Focus.Model.SoundSources.Linearray
{
    internal enum ElementProperty
    {
        HasGain,
        IsGainSetable,
        Gain,
        BoxTypeLabel,
        InputConfig,
        Location
    }
}

namespace BRASATRA.Focus.DerivedModel
{
    public enum Severity
    {
        Success,
        Info,
        Warning,
        Error,
        InProgress
    }
}
