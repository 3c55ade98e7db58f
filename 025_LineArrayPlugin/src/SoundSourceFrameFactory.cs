/*
 * Turns a frame key or a channel model into a GroupStream for a system's array. Save makes a new
 * stream and sets it to the system and to the frame's index. Restore lets a new SourceGroup load
 * its definition from the system, sets the frame from the model's shape key and sizes the elements
 * by the model's channel count. It then gives each element its box type and splay angle. An
 * unknown frame or box type key throws ArgumentException naming the key and the system.
 */
using System;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    // A source's stream is a source group's GroupStream.
    using Stream = GroupStream;

    /// <summary>
    /// Creates the stream of a source from its frame and elements.
    /// </summary>
    [Export]
    internal class SoundSourceFrameFactory : IPersistence
    {
        /// <inheritdoc/>
        public Stream Save(SystemSpec system, string frameKey)
        {
            ArraySystem arraySystem = system.ArraySystem;
            int frameIndex = arraySystem.Frames.IndexOfKey(frameKey);
            // IndexOfKey yields -1 for a missing key, and that is turned into an ArgumentException
            // before any stream is made.
            if (frameIndex == -1)
            {
                throw new ArgumentException("A frame with key '" + frameKey + "' does not exist in the given system ('" + system.Name + "')");
            }
            var stream = new Stream();
            stream.SetSystem(system);
            stream.SetFrame(arraySystem, frameIndex);
            return stream;
        }

        /// <inheritdoc/>
        public Stream Restore(IChannelModel model, SystemSpec system)
        {
            ArraySystem arraySystem = system.ArraySystem;
            var group = new SourceGroup();
            group.Definition.Load(system);
            Stream stream = group.Definition.Stream;
            string frameKey = model.Shape.Key;
            int frameIndex = arraySystem.Frames.IndexOfKey(frameKey);
            if (frameIndex == -1)
            {
                throw new ArgumentException("A frame with key '" + frameKey + "' does not exist in the given system ('" + system.Name + "')");
            }
            stream.SetFrame(arraySystem, frameIndex);
            // Model.Channel sets both the element count and the loop bound, so model.Items and
            // model.Markers must each hold at least that many entries.
            stream.SetElementCount(arraySystem, model.Channel);
            for (int i = 0; i < model.Channel; i++)
            {
                string boxKey = model.Items[i].BoxType.Key;
                EaseEntry boxType = arraySystem.BoxTypes.GetByKey(boxKey);
                if (boxType == null)
                {
                    throw new ArgumentException("A box type with key '" + boxKey + "' does not exist in the given system ('" + system.Name + "')");
                }
                int configurationCount = boxType.Configurations.Count;
                // The box type is set together with its configuration count from the array system,
                // and the splay angle is copied from the marker at the same index.
                stream.Elements[i].SetBoxType(boxKey, configurationCount);
                stream.Elements[i].SplayAngle = model.Markers[i].Angle.Value;
            }
            return group.Definition.Stream;
        }
    }
}
