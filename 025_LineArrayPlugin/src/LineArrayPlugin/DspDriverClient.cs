/*
 * Talks to a DSP driver over one TCP connection, one request and then one answer at a time.
 * Initialize must run first: it registers the schema types and opens the socket. After that, every
 * public call goes through Send, which writes one DriverMessage and blocks until one comes back.
 * Requests and answers are flat key/value stores whose keys are slash paths such as
 * Groups/0/Nodes/1/Type; WriteGroup and its helpers build them and ReadGroup reads them back. An
 * unreachable host, a lost stream and an Error entry in an answer all reach the caller as crmz.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using BRASATRA.VirtualDSP.Schema;
using LoadSave;

namespace LineArrayPlugin
{
    /// <summary>How a driver connection carries its messages: one after another, or each framed by its length.</summary>
    internal enum epew
    {
        /// <summary>
        /// Nothing marks where a Buffered message ends, so the reader relies on the deserializer
        /// stopping at the end of one object.
        /// </summary>
        Buffered = 0,
        Framed = 1
    }

    /// <summary>Where a DSP driver listens: its host (teyy), its port (teyz) and how messages are carried (teza).</summary>
    internal class epex
    {
        public string teyy { get; set; }

        public int teyz { get; set; }

        public epew teza { get; set; }
    }

    /// <summary>The DSP driver could not be reached, or it refused a request.</summary>
    internal class crmz : Exception
    {
        /// <summary>
        /// inner defaults to null for refusals, which carry only the driver's own text.
        /// </summary>
        public crmz(string message, Exception inner = null)
            : base(message, inner)
        {
        }
    }

    /// <summary>
    /// A DSP driver of the DSP Communication Service as a schema source: it gives the descriptors of
    /// the DSP types it drives and takes the channel groups (cabinets) to set on its devices.
    /// Initialize registers the schema types and opens the connection; each request is a message
    /// naming the call, with its arguments saved through 017's persistence, and the driver
    /// answers with one message (an "Error" entry when it refuses).
    /// </summary>
    internal class epey : SchemaRepositoryBase, IInitializable, IDisposable
    {
        /// <summary>
        /// The DriverMessage(string) constructor stores the call name under this key, so every
        /// request names its call.
        /// </summary>
        private const string CallKey = "Call";
        /// <summary>
        /// The driver sets this key in its answer to refuse a request; Send turns a non-empty value
        /// into crmz.
        /// </summary>
        private const string ErrorKey = "Error";
        private readonly epex connection;
        /// <summary>
        /// Both stay null until Initialize succeeds; Send tests stream for null to reject calls
        /// made too early.
        /// </summary>
        private TcpClient client;
        private Stream stream;

        /// <summary>
        /// Only stores the endpoint; no connection is made until Initialize.
        /// </summary>
        public epey(epex connection)
        {
            Guard.NotNull(connection, "connection");
            this.connection = connection;
        }

        public void Initialize()
        {
            // Runs before the connect, so the registry is set up even when the connection below
            // fails.
            SchemaRegistry.Initialize();
            try
            {
                // This TcpClient constructor resolves and connects synchronously, so Initialize
                // blocks until the driver accepts or refuses.
                client = new TcpClient(connection.teyy, connection.teyz);
            }
            catch (SocketException ex)
            {
                // Wrapped with host and port, so callers handle one exception type for connection
                // faults.
                throw new crmz("The DSP driver at " + connection.teyy + ":" + connection.teyz + " can't be reached.", ex);
            }
            // Every later call shares this one stream in write-then-read order, so one call must
            // finish before the next starts.
            stream = client.GetStream();
        }

        public IEnumerable<DspDescriptor> GetDspDescriptors()
        {
            DriverMessage answer = Send(new DriverMessage("GetDspDescriptors"));
            var descriptors = new List<DspDescriptor>();
            // One round trip; the answer's Descriptors entry is loaded into a fresh list, and
            // whatever TryReadList fills in is returned.
            DataSerializers.TryReadList(descriptors, answer, new StoreKey("Descriptors"), new LoadContext());
            return descriptors;
        }

        public void SetChannelGroups(IList<ChannelGroupSource> groups)
        {
            var request = new DriverMessage("SetChannelGroups");
            // The count goes first so a reader knows how many Groups/i prefixes follow, e.g. two
            // groups give Groups/Count 2, then Groups/0/... and Groups/1/....
            request.Write(new StoreKey("Groups/Count"), groups.Count);
            for (int index = 0; index < groups.Count; index++)
            {
                WriteGroup(request, "Groups/" + index, groups[index]);
            }
            // The answer is used only by Send's Error check; nothing else in it is read.
            Send(request);
        }

        public void SetChannelGroup(ChannelGroupSource group)
        {
            // One group travels as a one-element list through the same SetChannelGroups call.
            SetChannelGroups(new List<ChannelGroupSource> { group });
        }

        public IEnumerable<ChannelGroupSource> GetChannelGroups()
        {
            DriverMessage answer = Send(new DriverMessage("GetChannelGroups"));
            // A second round trip, made after the first answer is fully read; ReadGroup needs
            // these descriptors to turn each device's type name back into a DspDescriptor.
            var descriptors = GetDspDescriptors().ToList();
            int count = 0;
            // A count of 0 gives an empty list without reading any group keys.
            answer.Read(new StoreKey("Groups/Count"), ref count, 0);
            var groups = new List<ChannelGroupSource>();
            for (int index = 0; index < count; index++)
            {
                groups.Add(ReadGroup(answer, "Groups/" + index, descriptors));
            }
            return groups;
        }

        public void RemoveChannelGroup(long groupId)
        {
            var request = new DriverMessage("RemoveChannelGroup");
            // Only the id is sent, and the answer is used only to detect an Error entry.
            request.Write(new StoreKey("Id"), groupId);
            Send(request);
        }

        public void Dispose()
        {
            // Both calls are null-conditional, so Dispose is harmless before Initialize or after a
            // failed connect; the stream is released before the client closes.
            stream?.Dispose();
            client?.Close();
        }

        /// <summary>
        /// A group: its id and name, and for each device its type, label and, by output, the FIR
        /// taps (none where bypassed), gain and delay; a cabinet also gives each slot's input chain.
        /// </summary>
        private static void WriteGroup(DriverMessage message, string key, ChannelGroupSource group)
        {
            message.Write(new StoreKey(key + "/Id"), group.Id);
            message.Write(new StoreKey(key + "/Name"), group.Name);
            // The node count lets the reader loop over Nodes/0 to Nodes/n-1 of this group.
            message.Write(new StoreKey(key + "/Nodes/Count"), group.tcfu.Count);
            for (int index = 0; index < group.tcfu.Count; index++)
            {
                DspNode node = group.tcfu[index];
                string nodeKey = key + "/Nodes/" + index;
                // The type goes as yxvr.pesn, the same string ReadGroup matches against each
                // descriptor's pesn.
                message.Write(new StoreKey(nodeKey + "/Type"), node.yxvr.pesn);
                // A null label is written as an empty string, so the Label key is always present.
                message.Write(new StoreKey(nodeKey + "/Label"), node.Label ?? "");
                WriteOutputs(message, nodeKey, node);
                // Only Cabinet nodes add Slots/j/Inputs keys; other nodes end with their outputs.
                var cabinet = node as Cabinet;
                if (cabinet != null)
                {
                    for (int slot = 0; slot < cabinet.Slots.Count; slot++)
                    {
                        WriteInputs(message, nodeKey + "/Slots/" + slot + "/Inputs", cabinet.Slots[slot].Inputs);
                    }
                }
            }
        }

        private static void WriteOutputs(DriverMessage message, string nodeKey, DspNode node)
        {
            // The three per-output lists may be null or of different lengths, and the longest
            // decides the count. For example, 4 FIRs, 2 gains and no delays give Outputs/Count 4,
            // with Gain keys only for outputs 0 and 1.
            int count = new[] { node.OutputFirs?.Count ?? 0, node.OutputGains?.Count ?? 0, node.OutputDelays?.Count ?? 0 }.Max();
            message.Write(new StoreKey(nodeKey + "/Outputs/Count"), count);
            for (int output = 0; output < count; output++)
            {
                string outputKey = nodeKey + "/Outputs/" + output;
                // A missing or null FIR writes no Fir key for that output.
                if (node.OutputFirs != null && output < node.OutputFirs.Count && node.OutputFirs[output] != null)
                    message.Write(new StoreKey(outputKey + "/Fir"), node.OutputFirs[output]);
                if (node.OutputGains != null && output < node.OutputGains.Count)
                    message.Write(new StoreKey(outputKey + "/Gain"), node.OutputGains[output]);
                if (node.OutputDelays != null && output < node.OutputDelays.Count)
                    message.Write(new StoreKey(outputKey + "/Delay"), node.OutputDelays[output]);
            }
        }

        private static void WriteInputs(DriverMessage message, string key, IList<InputNode> inputs)
        {
            message.Write(new StoreKey(key + "/Count"), inputs.Count);
            for (int index = 0; index < inputs.Count; index++)
            {
                int depth = 0;
                // Each input is a chain linked through Child, and depth numbers its links: an
                // input at index i with two children writes .../i/0, .../i/1 and .../i/2. No chain
                // length is written.
                for (InputNode node = inputs[index]; node != null; node = node.Child, depth++)
                {
                    string nodeKey = key + "/" + index + "/" + depth;
                    message.Write(new StoreKey(nodeKey + "/Name"), node.Name ?? "");
                    message.Write(new StoreKey(nodeKey + "/Id"), node.Id);
                    // Kind travels as its integer value.
                    message.Write(new StoreKey(nodeKey + "/Kind"), (int)node.Kind);
                }
            }
        }

        /// <summary>A group as the driver gives it back: its devices by type name, with their outputs.</summary>
        private static ChannelGroupSource ReadGroup(DriverMessage message, string key, IList<DspDescriptor> descriptors)
        {
            long id = 0;
            string name = "";
            int count = 0;
            message.Read(new StoreKey(key + "/Id"), ref id, 0L);
            message.Read(new StoreKey(key + "/Name"), ref name, "");
            message.Read(new StoreKey(key + "/Nodes/Count"), ref count, 0);
            var nodes = new List<DspNode>();
            for (int index = 0; index < count; index++)
            {
                string nodeKey = key + "/Nodes/" + index;
                string type = "";
                string label = "";
                int outputs = 0;
                message.Read(new StoreKey(nodeKey + "/Type"), ref type, "");
                message.Read(new StoreKey(nodeKey + "/Label"), ref label, "");
                message.Read(new StoreKey(nodeKey + "/Outputs/Count"), ref outputs, 0);
                var delays = new List<double>();
                var firs = new List<double[]>();
                // Only delay and FIR are read for each output, and both lists get one entry per
                // output, so delays[k] and firs[k] always belong to output k.
                for (int output = 0; output < outputs; output++)
                {
                    double delay = 0;
                    double[] fir = null;
                    message.Read(new StoreKey(nodeKey + "/Outputs/" + output + "/Delay"), ref delay, 0.0);
                    message.Read(new StoreKey(nodeKey + "/Outputs/" + output + "/Fir"), ref fir, null);
                    delays.Add(delay);
                    firs.Add(fir);
                }
                // Exact string match against the descriptors fetched in GetChannelGroups; if two
                // share a pesn, the first wins.
                DspDescriptor descriptor = descriptors.FirstOrDefault(candidate => candidate.pesn == type);
                if (descriptor == null)
                    throw new crmz("The DSP driver reported a device of an unknown type '" + type + "'.");
                nodes.Add(new DspNode(descriptor, label, delays, firs));
            }
            return new ChannelGroupSource(id, name, nodes);
        }

        private DriverMessage Send(DriverMessage request)
        {
            // Rejects calls made before Initialize, or after an Initialize whose connect failed.
            if (stream == null)
                throw new InvalidOperationException("The DSP driver connection is not initialized.");
            try
            {
                request.WriteTo(stream, connection.teza);
                // Exactly one answer is read per request, with the same transport as the write.
                DriverMessage answer = DriverMessage.ReadFrom(stream, connection.teza);
                string error = null;
                // A non-empty Error entry becomes crmz carrying the driver's text; an empty string
                // counts as no error.
                answer.Read(new StoreKey(ErrorKey), ref error, null);
                if (!string.IsNullOrEmpty(error))
                    throw new crmz(error);
                return answer;
            }
            catch (IOException ex)
            {
                throw new crmz("The connection to the DSP driver was lost.", ex);
            }
        }

        /// <summary>
        /// One message to or from the driver: a property store whose entries travel binary
        /// formatted, framed by their length (a 4-byte big-endian count) when the connection is
        /// framed.
        /// </summary>
        private class DriverMessage : PropertyStore
        {
            /// <summary>
            /// Used only by ReadFrom, which fills Entries itself; unlike the public constructor it
            /// writes no Call entry.
            /// </summary>
            private DriverMessage()
            {
            }

            public DriverMessage(string call)
            {
                Write(new StoreKey(CallKey), call);
            }

            public void WriteTo(Stream target, epew transport)
            {
                var buffer = new MemoryStream();
                // The entries are copied into a plain Dictionary<string, object>, the same type
                // that ReadFrom casts back to.
                new BinaryFormatter().Serialize(buffer, new Dictionary<string, object>(Entries));
                byte[] bytes = buffer.ToArray();
                if (transport == epew.Framed)
                {
                    // The length goes out as 4 bytes, most significant first: a 300-byte body
                    // gives 00 00 01 2C.
                    target.Write(new[] { (byte)(bytes.Length >> 24), (byte)(bytes.Length >> 16), (byte)(bytes.Length >> 8), (byte)bytes.Length }, 0, 4);
                }
                target.Write(bytes, 0, bytes.Length);
                // Flushed so the whole request has left before the blocking read of the answer.
                target.Flush();
            }

            public static DriverMessage ReadFrom(Stream source, epew transport)
            {
                object entries;
                if (transport == epew.Framed)
                {
                    byte[] header = ReadExactly(source, 4);
                    // Rebuilds the big-endian length: 00 00 01 2C gives 256 + 44 = 300.
                    int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
                    // The whole body is read before deserializing, so the formatter never reads
                    // past this message.
                    entries = new BinaryFormatter().Deserialize(new MemoryStream(ReadExactly(source, length)));
                }
                else
                {
                    // Buffered: the formatter reads one serialized object straight from the
                    // network stream and stops at its end.
                    entries = new BinaryFormatter().Deserialize(source);
                }
                var message = new DriverMessage();
                // The cast throws InvalidCastException if the driver sent anything other than a
                // Dictionary<string, object>.
                foreach (var entry in (Dictionary<string, object>)entries)
                {
                    message.Entries[entry.Key] = entry.Value;
                }
                return message;
            }

            private static byte[] ReadExactly(Stream source, int count)
            {
                var bytes = new byte[count];
                int read = 0;
                // Stream.Read may return fewer bytes than asked, so the loop runs until count
                // bytes arrive. A return of 0 means the other end closed, and the IOException
                // thrown for it is wrapped by Send as crmz.
                while (read < count)
                {
                    int chunk = source.Read(bytes, read, count - read);
                    if (chunk == 0)
                        throw new IOException("The DSP driver closed the connection.");
                    read += chunk;
                }
                return bytes;
            }
        }
    }
}
