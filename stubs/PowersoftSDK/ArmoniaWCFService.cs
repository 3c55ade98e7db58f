// Stand-in for the PowersoftSDK service contract (IArmoniaWCFService) and for the Armonia DSP
// service behind it, which can't be had: a small in-process service that answers with the
// device types and schemas set on it and keeps the processing configuration sent to it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using PowersoftSDK.Audio.Common.WCFService.Common;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.ProcessingConfiguration;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema;

namespace PowersoftSDK.Audio.Common.WCFService
{
    [ServiceContract]
    public interface IArmoniaWCFService
    {
        [OperationContract]
        ReturnMessage[] GetSupportedDeviceTypes(out DSPTypeInfo[] supportedDeviceTypes);

        [OperationContract]
        ReturnMessage[] GetDeviceTypeSchema(DSPTypeInfo deviceType, out DSPSchema schema);

        [OperationContract]
        ReturnMessage[] SetProcessingConfiguration(LogicalProcessingGroup[] groups);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class ArmoniaWCFService : IArmoniaWCFService
    {
        private readonly List<DSPSchema> schemas = new List<DSPSchema>();
        private LogicalProcessingGroup[] configuration = new LogicalProcessingGroup[0];

        /// <summary>
        /// Makes a device type known to the service, with the schema it answers for it.
        /// </summary>
        public void AddDeviceType(DSPSchema schema)
        {
            lock (schemas)
                schemas.Add(schema);
        }

        /// <summary>
        /// The groups of the last accepted SetProcessingConfiguration call.
        /// </summary>
        public LogicalProcessingGroup[] ProcessingConfiguration => configuration;

        /// <summary>
        /// Serves this instance at the address over the binding the client builds (WS-HTTP,
        /// without message security, which Mono's WCF lacks), until the returned host is disposed.
        /// </summary>
        public IDisposable Open(Uri address)
        {
            var binding = new WSHttpBinding(SecurityMode.None)
            {
                MaxBufferPoolSize = int.MaxValue,
                MaxReceivedMessageSize = int.MaxValue
            };
            var host = new ServiceHost(this, address);
            host.AddServiceEndpoint(typeof(IArmoniaWCFService), binding, "");
            host.Open();
            return host;
        }

        public ReturnMessage[] GetSupportedDeviceTypes(out DSPTypeInfo[] supportedDeviceTypes)
        {
            lock (schemas)
                supportedDeviceTypes = schemas.Select(s => s.DSPType).ToArray();
            return new ReturnMessage[0];
        }

        public ReturnMessage[] GetDeviceTypeSchema(DSPTypeInfo deviceType, out DSPSchema schema)
        {
            schema = Find(deviceType);
            if (schema == null)
                return new[] { Error(1, "Unknown device type " + deviceType?.UniqueTypeName) };
            return new ReturnMessage[0];
        }

        public ReturnMessage[] SetProcessingConfiguration(LogicalProcessingGroup[] groups)
        {
            var unknown = (groups ?? new LogicalProcessingGroup[0])
                .SelectMany(g => g.DSPs ?? new DSP[0])
                .Where(d => Find(d.DSPType) == null)
                .Select(d => Error(2, "Unknown device type " + d.DSPType?.UniqueTypeName))
                .ToArray();
            if (unknown.Length == 0)
                configuration = groups ?? new LogicalProcessingGroup[0];
            return unknown;
        }

        private DSPSchema Find(DSPTypeInfo deviceType)
        {
            if (deviceType == null)
                return null;
            lock (schemas)
                return schemas.FirstOrDefault(s => s.DSPType != null
                    && s.DSPType.UniqueTypeName == deviceType.UniqueTypeName
                    && Equals(s.DSPType.VersionNo, deviceType.VersionNo));
        }

        private static ReturnMessage Error(int code, string message)
        {
            return new ReturnMessage { Level = ErrorLevel.Error, Code = code, Message = message };
        }
    }
}
