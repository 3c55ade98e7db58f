/*
 * Supplies all user-visible text as static read-only properties, so callers read a property such
 * as Strings.Cancel and get a literal or a composite format template. Almost every getter returns
 * a fixed literal. LevelAxisTitle instead reads an application setting each time it is called, so
 * its text follows that setting without any refresh. Texts containing {0} or {1} are templates.
 * Callers fill them through string.Format with at least as many arguments as the highest
 * placeholder index plus one. No property holds state, so they can be read in any order and from
 * any caller.
 */
namespace BRASATRA.Focus
{
    /// <summary>
    /// The program's string table. A readable key gives the plain text its name says; a
    /// four-letter key hides its text and gives its own key.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Every getter here returns a string literal and caches nothing. C# interns literals
        /// within an assembly, so repeated reads return the same instance. Two properties with
        /// equal text, such as OK and Ok, also return one shared instance.
        /// </summary>
        public static string Active { get { return "Active"; } }
        public static string AllFiles { get { return "All files"; } }
        /// <summary>
        /// The four AngleNotSupported texts form one message set: a title, a short text, details
        /// and a hint. None has a placeholder, so each can be shown as it is, without formatting.
        /// </summary>
        public static string AngleNotSupportedDetails { get { return "The selected angle is not one of the angles this system supports."; } }
        public static string AngleNotSupportedHint { get { return "Choose one of the supported angles."; } }
        public static string AngleNotSupportedText { get { return "The angle is not supported."; } }
        public static string AngleNotSupportedTitle { get { return "Angle not supported"; } }
        public static string ArrayLabel { get { return "Array"; } }
        public static string BackgroundImageLink { get { return "Background image..."; } }
        /// <summary>
        /// The file-filter labels give only a display name such as "BMP files" and contain no
        /// extension pattern. Any pattern has to be put together wherever a filter is built, and
        /// changing these texts does not change which files match.
        /// </summary>
        public static string BmpFileFilter { get { return "BMP files"; } }
        public static string Bypassed { get { return "Bypassed"; } }
        public static string Cancel { get { return "Cancel"; } }
        public static string CopyPictureToClipboard { get { return "Copy picture to clipboard"; } }
        public static string DelayLabel { get { return "Delay"; } }
        /// <summary>
        /// A template with one placeholder inside square brackets:
        /// string.Format(EarHeightsHeaderFormat, "m") gives "Ear heights [m]".
        /// HeightLimitsHeaderFormat and TemperatureLabelFormat have the same shape, so the argument
        /// always appears between the brackets.
        /// </summary>
        public static string EarHeightsHeaderFormat { get { return "Ear heights [{0}]"; } }
        public static string ElementLabel { get { return "Element"; } }
        public static string ErrorCaption { get { return "Error"; } }
        /// <summary>
        /// Needs one argument. For every template in this table, calling string.Format with fewer
        /// arguments than the highest placeholder index plus one throws FormatException. Arguments
        /// beyond that number are ignored.
        /// </summary>
        public static string ErrorOpeningLink { get { return "Error opening the link {0}."; } }
        /// <summary>
        /// The singular and plural texts both end in a colon and leave the file names to follow
        /// them. The InvalidFile and UnsupportedFile pairs below have the same shape, and each has
        /// a separate hint sentence ending in a period.
        /// </summary>
        public static string ExistingFileMessage { get { return "This file exists already:"; } }
        public static string ExistingFilesMessagePlural { get { return "These files exist already:"; } }
        public static string ExportPicture { get { return "Export picture"; } }
        /// <summary>
        /// string.Format(FilterNumberFormat, 3) gives "Filter 3". The number is written exactly as
        /// passed, so the caller decides whether numbering starts at 0 or 1.
        /// </summary>
        public static string FilterNumberFormat { get { return "Filter {0}"; } }
        /// <summary>
        /// The FilterType texts are display names only; nothing in this table ties them to filter
        /// type values. A new filter type therefore needs its own label property here as well.
        /// </summary>
        public static string FilterTypeDoubleThreshold { get { return "Double threshold"; } }
        public static string FilterTypeHeader { get { return "Filter type"; } }
        public static string FilterTypeOptimized { get { return "Optimized"; } }
        public static string FilterTypeOptimizedBandPass { get { return "Optimized band pass"; } }
        public static string FilterTypeShelf { get { return "Shelf"; } }
        public static string FilterTypeThreshold { get { return "Threshold"; } }
        /// <summary>
        /// Focus and TalnoLia+ each have a matching set of labels: address, e-mail, link, notes and
        /// project files. The texts are plain captions and hold no address or link themselves.
        /// </summary>
        public static string Focus2ProjectFiles { get { return "Focus 2 project files"; } }
        public static string Focus3ProjectFiles { get { return "Focus 3 project files"; } }
        public static string FocusAddress { get { return "Focus address"; } }
        public static string FocusEmail { get { return "Focus e-mail"; } }
        public static string FocusLink { get { return "Focus link"; } }
        public static string FocusNotes { get { return "Focus notes"; } }
        public static string FocusProjectFiles { get { return "Focus project files"; } }
        /// <summary>
        /// A fixed axis title with no placeholder. The letter N is part of the literal, so the
        /// actual fraction of an octave is never filled in.
        /// </summary>
        public static string FrequencyAxisTitle { get { return "1/N Octave Band Center Frequency (Hz)"; } }
        public static string FrequencyHeader { get { return "Frequency"; } }
        public static string GainLabel { get { return "Gain"; } }
        public static string GifFileFilter { get { return "GIF files"; } }
        /// <summary>
        /// A template despite its name: string.Format(HeightLimitDialogTitle, 12) gives "Height
        /// limit: 12". The two HeightLimitMessage texts that follow differ only in the word
        /// "Secondary" and also take one argument.
        /// </summary>
        public static string HeightLimitDialogTitle { get { return "Height limit: {0}"; } }
        public static string HeightLimitMessage { get { return "Height limit exceeded: {0}"; } }
        public static string HeightLimitMessageSecondary { get { return "Secondary height limit exceeded: {0}"; } }
        public static string HeightLimitsHeaderFormat { get { return "Height limits [{0}]"; } }
        public static string HintNoSectionItems { get { return "No section items."; } }
        public static string HintNoSelection { get { return "Nothing selected."; } }
        public static string HintNotReady { get { return "Not ready."; } }
        // The labels of the air's pressure tiers (PriceTierCatalog: 980, 1010 and 1040 hPa) and of
        // its relative humidity tiers (40, 60 and 80 %), which the project properties and the
        // report show.
        public static string Hz4DigitsLarge { get { return "{0} hPa"; } }
        /// <summary>
        /// All three hPa templates have the same text, as do the three % templates below. Which of
        /// them a caller reads does not change the output: 1000 gives "1000 hPa" from any of the
        /// three. Editing one leaves the others unchanged.
        /// </summary>
        public static string Hz4DigitsMedium { get { return "{0} hPa"; } }
        public static string Hz4DigitsSmall { get { return "{0} hPa"; } }
        /// <summary>
        /// The % templates put a space before the sign, so string.Format(HzSmall, 60) gives "60 %".
        /// </summary>
        public static string HzSmall { get { return "{0} %"; } }
        public static string HzSmallLarge { get { return "{0} %"; } }
        public static string HzSmallMedium { get { return "{0} %"; } }
        public static string ImportCaption { get { return "Import"; } }
        /// <summary>
        /// The text mentions importing only, even though the property name also includes Export.
        /// </summary>
        public static string ImportExportViewSessionFile { get { return "Import view session file"; } }
        public static string ImportFailed { get { return "Import failed."; } }
        public static string InvalidFileMessage { get { return "This file is not valid:"; } }
        public static string InvalidFilesHint { get { return "Check that the files are complete."; } }
        public static string InvalidFilesMessagePlural { get { return "These files are not valid:"; } }
        public static string JpegFileFilter { get { return "JPEG files"; } }
        public static string JpgFileFilter { get { return "JPG files"; } }
        /// <summary>
        /// Evaluated on every read. When MainWindow.AppSettings.MappingSettingsWeighting equals 1,
        /// the title is "Sound Levels (dB[A])"; 0, 2 or any other value gives "Sound Levels (dB)".
        /// Unlike the other getters, this one depends on state outside this class.
        /// </summary>
        public static string LevelAxisTitle { get { return LineArrayPlugin.MainWindow.AppSettings.MappingSettingsWeighting == 1 ? "Sound Levels (dB[A])" : "Sound Levels (dB)"; } }
        public static string LevelHeader { get { return "Level"; } }
        public static string LoadErrorFormat { get { return "Load error: {0}"; } }
        /// <summary>
        /// MessageCaption, MessageHeader and MessageIntroduction all return the word "Message".
        /// They are separate properties, so editing one changes only the call sites that read that
        /// one.
        /// </summary>
        public static string MessageCaption { get { return "Message"; } }
        public static string MessageHeader { get { return "Message"; } }
        public static string MessageIntroduction { get { return "Message"; } }
        public static string MessageProductFormat { get { return "Product: {0}"; } }
        public static string MessagesTitle { get { return "Messages"; } }
        /// <summary>
        /// Takes the total count: 7 gives "7 files in all.". The period is part of the literal, so
        /// callers should not add another.
        /// </summary>
        public static string MoreFilesFormat { get { return "{0} files in all."; } }
        public static string MoveSourcesTitle { get { return "Move sources"; } }
        public static string NoActiveFilters { get { return "No active filters"; } }
        public static string NoMessages { get { return "No messages"; } }
        public static string ObjectPropertiesTitle { get { return "Object properties"; } }
        /// <summary>
        /// OK and Ok are separate properties with identical text. Editing one leaves the call sites
        /// of the other showing the old text.
        /// </summary>
        public static string OK { get { return "OK"; } }
        public static string Ok { get { return "OK"; } }
        /// <summary>
        /// The escaped quotes place the layout name in double quotes: "Main" gives Overwrite the
        /// layout "Main"?. Like every template here, a literal brace added to this text would have
        /// to be doubled.
        /// </summary>
        public static string OverwriteLayoutQuestionFormat { get { return "Overwrite the layout \"{0}\"?"; } }
        public static string PngFileFilter { get { return "PNG files"; } }
        public static string PolarityLabel { get { return "Polarity"; } }
        public static string ProjectMessageBoxTitle { get { return "Project messages"; } }
        public static string ProjectSettingsLink { get { return "Project settings..."; } }
        /// <summary>
        /// Needs two arguments separated by a comma and a space: "A" and "B" give "Report issue: A,
        /// B".
        /// </summary>
        public static string ReportIssueFormat { get { return "Report issue: {0}, {1}"; } }
        public static string SaveErrorFormat { get { return "Save error: {0}"; } }
        public static string SelectSoundSourceTitle { get { return "Select sound source"; } }
        /// <summary>
        /// The Severity texts name five states. SeverityError has the same text as ErrorCaption but
        /// is a separate property.
        /// </summary>
        public static string SeverityError { get { return "Error"; } }
        public static string SeverityHeader { get { return "Severity"; } }
        public static string SeverityInProgress { get { return "In progress"; } }
        public static string SeverityInfo { get { return "Info"; } }
        public static string SeveritySuccess { get { return "Success"; } }
        public static string SeverityWarning { get { return "Warning"; } }
        public static string SoundPressureLevel { get { return "Sound pressure level"; } }
        public static string StatusLabel { get { return "Status"; } }
        public static string StretchHeader { get { return "Stretch"; } }
        public static string SystemDefinitionsViewTitle { get { return "System definitions"; } }
        public static string TalnoLiaAddress { get { return "TalnoLia+ address"; } }
        public static string TalnoLiaEmail { get { return "TalnoLia+ e-mail"; } }
        public static string TalnoLiaLink { get { return "TalnoLia+ link"; } }
        public static string TalnoLiaNotes { get { return "TalnoLia+ notes"; } }
        public static string TalnoLiaProjectFiles { get { return "TalnoLia+ project files"; } }
        public static string TemperatureLabelFormat { get { return "Temperature [{0}]"; } }
        /// <summary>
        /// A bare unit with no leading space. Any space between a number and "dB" has to come from
        /// the code that joins them.
        /// </summary>
        public static string ThresholdUnit { get { return "dB"; } }
        public static string TifFileFilter { get { return "TIF files"; } }
        public static string TiffFileFilter { get { return "TIFF files"; } }
        /// <summary>
        /// The single placeholder is the reference time. The unit "ms" is already in the literal,
        /// so the argument is a bare number: 12.5 gives "Time of arrival (ms, relative to 12.5
        /// ms)".
        /// </summary>
        public static string TimeOfArrivalSoundPressureLevelDifference { get { return "Time of arrival (ms, relative to {0} ms)"; } }
        /// <summary>
        /// Two placeholders: {0} is the starting time in ms and {1} is the level in dB. For
        /// example, 3 and 90 give "Sound source: starting time 3 ms, level 90 dB".
        /// </summary>
        public static string TimeOfArrivalSoundSourceStartingTimeAndLevel { get { return "Sound source: starting time {0} ms, level {1} dB"; } }
        public static string UnsupportedFileMessage { get { return "This file is not supported:"; } }
        public static string UnsupportedFilesHint { get { return "Only supported file types can be imported."; } }
        public static string UnsupportedFilesMessagePlural { get { return "These files are not supported:"; } }
        /// <summary>
        /// The ValidationSlot templates take different numbers of arguments. Slots 5, 6, 10 and 11
        /// take one. Slot 3 takes two joined by a comma, slot 4 takes two joined by a space, and
        /// slot 9 takes none. ValidationUnknown is a fixed text with no placeholder.
        /// </summary>
        public static string ValidationSlot10 { get { return "Validation slot 10: {0}"; } }
        public static string ValidationSlot11 { get { return "Validation slot 11: {0}"; } }
        public static string ValidationSlot3 { get { return "Validation slot 3: {0}, {1}"; } }
        public static string ValidationSlot4 { get { return "Validation slot 4: {0} {1}"; } }
        public static string ValidationSlot5 { get { return "Validation slot 5: {0}"; } }
        public static string ValidationSlot6 { get { return "Validation slot 6: {0}"; } }
        public static string ValidationSlot9 { get { return "Validation slot 9"; } }
        public static string ValidationUnknown { get { return "Unknown validation message"; } }
        public static string WarningCaption { get { return "Warning"; } }
        /// <summary>
        /// Gives the fixed word "Level", the same text as LevelHeader. It does not follow the
        /// weighting setting that LevelAxisTitle reads.
        /// </summary>
        public static string levelAxisText { get { return "Level"; } }

        /// <summary>
        /// In this block each literal spells out its own property name. Renaming a property without
        /// editing its literal therefore makes the two disagree. None of these values contains a
        /// placeholder, so they can be used without string.Format.
        /// </summary>
        public static string sefh { get { return "sefh"; } }
        public static string sefi { get { return "sefi"; } }
        public static string sefj { get { return "sefj"; } }
        public static string sefk { get { return "sefk"; } }
        public static string sefm { get { return "sefm"; } }
        public static string sega { get { return "sega"; } }
        public static string segh { get { return "segh"; } }
        public static string segm { get { return "segm"; } }
        public static string sego { get { return "sego"; } }
        public static string segp { get { return "segp"; } }
        public static string segr { get { return "segr"; } }
        public static string segs { get { return "segs"; } }
        public static string segu { get { return "segu"; } }
        public static string segw { get { return "segw"; } }
        public static string segx { get { return "segx"; } }
        public static string segy { get { return "segy"; } }
        public static string segz { get { return "segz"; } }
        public static string seha { get { return "seha"; } }
        public static string sehb { get { return "sehb"; } }
        public static string sehc { get { return "sehc"; } }
        public static string sehd { get { return "sehd"; } }
        public static string sehe { get { return "sehe"; } }
        public static string sehf { get { return "sehf"; } }
        public static string sehg { get { return "sehg"; } }
        public static string sehh { get { return "sehh"; } }
        public static string sehn { get { return "sehn"; } }
        public static string seht { get { return "seht"; } }
        public static string sehw { get { return "sehw"; } }
        public static string seib { get { return "seib"; } }
        public static string seic { get { return "seic"; } }
        public static string seil { get { return "seil"; } }
        public static string sein { get { return "sein"; } }
        public static string seio { get { return "seio"; } }
        public static string seip { get { return "seip"; } }
        public static string seiq { get { return "seiq"; } }
        public static string seis { get { return "seis"; } }
        public static string seit { get { return "seit"; } }
        public static string seiu { get { return "seiu"; } }
        public static string seiv { get { return "seiv"; } }
        public static string seiw { get { return "seiw"; } }
        public static string seix { get { return "seix"; } }
        public static string seiz { get { return "seiz"; } }
        public static string seja { get { return "seja"; } }
        public static string sejb { get { return "sejb"; } }
        public static string sejc { get { return "sejc"; } }
        public static string sejd { get { return "sejd"; } }
        public static string sejf { get { return "sejf"; } }
        public static string sejg { get { return "sejg"; } }
        public static string sejh { get { return "sejh"; } }
        public static string seji { get { return "seji"; } }
        public static string sejk { get { return "sejk"; } }
        public static string sejm { get { return "sejm"; } }
        public static string sejn { get { return "sejn"; } }
        public static string sejr { get { return "sejr"; } }
        public static string sejs { get { return "sejs"; } }
        public static string seju { get { return "seju"; } }
        public static string sejx { get { return "sejx"; } }
        public static string sekb { get { return "sekb"; } }
        public static string sekc { get { return "sekc"; } }
        public static string seke { get { return "seke"; } }
        public static string sekf { get { return "sekf"; } }
        public static string sekg { get { return "sekg"; } }
        public static string seki { get { return "seki"; } }
        public static string sekj { get { return "sekj"; } }
        public static string sekm { get { return "sekm"; } }
        public static string sekn { get { return "sekn"; } }
        public static string sekp { get { return "sekp"; } }
        public static string sekq { get { return "sekq"; } }
        public static string sekr { get { return "sekr"; } }
        public static string seks { get { return "seks"; } }
        public static string sekt { get { return "sekt"; } }
        public static string seku { get { return "seku"; } }
        public static string sekv { get { return "sekv"; } }
        public static string seky { get { return "seky"; } }
        public static string sekz { get { return "sekz"; } }
        public static string selb { get { return "selb"; } }
        public static string selc { get { return "selc"; } }
        public static string seld { get { return "seld"; } }
        public static string sele { get { return "sele"; } }
        public static string self { get { return "self"; } }
        public static string selh { get { return "selh"; } }
        public static string seli { get { return "seli"; } }
        public static string selj { get { return "selj"; } }
        public static string selk { get { return "selk"; } }
        public static string sell { get { return "sell"; } }
        public static string selm { get { return "selm"; } }
        public static string selo { get { return "selo"; } }
        public static string selp { get { return "selp"; } }
        public static string selq { get { return "selq"; } }
        public static string selr { get { return "selr"; } }
        public static string sels { get { return "sels"; } }
        public static string selt { get { return "selt"; } }
        public static string selu { get { return "selu"; } }
        public static string selv { get { return "selv"; } }
        public static string selw { get { return "selw"; } }
        public static string selx { get { return "selx"; } }
        public static string sely { get { return "sely"; } }
        public static string selz { get { return "selz"; } }
        public static string sema { get { return "sema"; } }
        public static string semb { get { return "semb"; } }
        public static string semc { get { return "semc"; } }
        public static string seme { get { return "seme"; } }
        public static string semf { get { return "semf"; } }
        public static string semh { get { return "semh"; } }
        public static string semi { get { return "semi"; } }
        public static string semj { get { return "semj"; } }
        public static string seml { get { return "seml"; } }
        public static string semm { get { return "semm"; } }
        public static string semn { get { return "semn"; } }
        public static string semo { get { return "semo"; } }
        public static string semp { get { return "semp"; } }
        public static string semq { get { return "semq"; } }
        public static string semr { get { return "semr"; } }
        public static string semv { get { return "semv"; } }
        public static string semw { get { return "semw"; } }
        public static string semx { get { return "semx"; } }
        public static string semy { get { return "semy"; } }
        public static string senh { get { return "senh"; } }
        public static string seni { get { return "seni"; } }
        public static string senj { get { return "senj"; } }
        public static string senk { get { return "senk"; } }
        public static string senl { get { return "senl"; } }
        public static string sens { get { return "sens"; } }
        public static string sent { get { return "sent"; } }
        public static string senx { get { return "senx"; } }
        public static string seoa { get { return "seoa"; } }
        public static string seob { get { return "seob"; } }
        public static string seok { get { return "seok"; } }
        public static string seox { get { return "seox"; } }
        public static string sepc { get { return "sepc"; } }
        public static string sepg { get { return "sepg"; } }
        public static string seph { get { return "seph"; } }
        public static string sepk { get { return "sepk"; } }
        public static string sepm { get { return "sepm"; } }
        public static string seqi { get { return "seqi"; } }
        public static string seqj { get { return "seqj"; } }
        public static string seqr { get { return "seqr"; } }
        public static string seqs { get { return "seqs"; } }
        public static string seqv { get { return "seqv"; } }
        public static string seqx { get { return "seqx"; } }
        public static string seqy { get { return "seqy"; } }
        public static string serk { get { return "serk"; } }
        public static string serq { get { return "serq"; } }
        public static string serx { get { return "serx"; } }
        public static string sery { get { return "sery"; } }
        public static string sesl { get { return "sesl"; } }
        public static string sesm { get { return "sesm"; } }
        public static string seso { get { return "seso"; } }
        public static string sesp { get { return "sesp"; } }
        public static string sesq { get { return "sesq"; } }
        public static string sesu { get { return "sesu"; } }
        public static string sesy { get { return "sesy"; } }
        public static string sesz { get { return "sesz"; } }
        public static string seta { get { return "seta"; } }
        public static string setb { get { return "setb"; } }
        public static string setf { get { return "setf"; } }
        public static string setn { get { return "setn"; } }
        public static string seto { get { return "seto"; } }
        public static string setp { get { return "setp"; } }
        public static string setq { get { return "setq"; } }
        public static string setw { get { return "setw"; } }
        public static string setz { get { return "setz"; } }
        public static string seua { get { return "seua"; } }
        public static string seuj { get { return "seuj"; } }
        public static string seum { get { return "seum"; } }
        public static string seuo { get { return "seuo"; } }
        public static string seuq { get { return "seuq"; } }
        public static string seur { get { return "seur"; } }
        public static string seuv { get { return "seuv"; } }
        public static string seva { get { return "seva"; } }
        public static string sevb { get { return "sevb"; } }
        public static string sevc { get { return "sevc"; } }
        public static string sevf { get { return "sevf"; } }
        public static string sevg { get { return "sevg"; } }
        public static string sevi { get { return "sevi"; } }
        public static string sevj { get { return "sevj"; } }
        public static string sevx { get { return "sevx"; } }
        public static string sevy { get { return "sevy"; } }
        public static string sewd { get { return "sewd"; } }
        public static string sewh { get { return "sewh"; } }
        public static string sewj { get { return "sewj"; } }
        public static string sewk { get { return "sewk"; } }
        /// <summary>
        /// Properties are found by name, never by position, so the order of declaration has no
        /// effect. Entries can be added or removed anywhere in the class.
        /// </summary>
        public static string sewl { get { return "sewl"; } }
    }
}
