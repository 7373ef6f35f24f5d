/*
 * Defines the data contracts the client uses to deserialize GPS readings sent by the service.
 * Contract names and namespaces must match the service's exactly, or the serializer will not map
 * incoming data onto these types.
 */
using System;
using System.Runtime.Serialization;

namespace WcfService
{
    [DataContract(Name = "FixQualityEnum", Namespace = "http://schemas.datacontract.org/2004/07/WcfService")]
    public enum FixQualityEnum
    {
        /// <summary>
        /// EnumMember values travel by name, so incoming data that uses a name not listed here
        /// makes deserialization fail.
        /// </summary>
        [EnumMember] Invalid = 0,
        [EnumMember] GPS = 1,
        [EnumMember] DGPS = 2,
        [EnumMember] PPS = 3,
        [EnumMember] RTK = 4,
        [EnumMember] FRTK = 5,
        [EnumMember] FQ6 = 6,
        [EnumMember] Manual = 7,
        [EnumMember] Simulation = 8,
    }

    [DataContract(Name = "GpsReceiverStatus", Namespace = "http://schemas.datacontract.org/2004/07/WcfService")]
    public enum GpsReceiverStatus
    {
        [EnumMember] OK = 0,
        [EnumMember] Warning = 1,
    }

    [DataContract(Name = "GPGGAItem", Namespace = "http://schemas.datacontract.org/2004/07/WcfService")]
    public class GPGGAItem : IExtensibleDataObject
    {
        /// <summary>
        /// Holds members sent by the service that this class does not declare, so they survive if
        /// the object is sent back.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember] public string Altitude { get; set; }
        [DataMember] public FixQualityEnum FixQuality { get; set; }
        [DataMember] public string HDOP { get; set; }
        /// <summary>
        /// Coordinates, altitude and similar readings are kept as strings exactly as the service
        /// sends them, with no parsing on the client.
        /// </summary>
        [DataMember] public string Latitude { get; set; }
        [DataMember] public string Longitude { get; set; }
        [DataMember] public string NumberOfSatellites { get; set; }
        [DataMember] public DateTime UtcTime { get; set; }
    }
    
    [DataContract(Name = "GPRMCItem", Namespace = "http://schemas.datacontract.org/2004/07/WcfService")]
    public class GPRMCItem : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember] public string Course { get; set; }
        [DataMember] public DateTime Date { get; set; }
        [DataMember] public GpsReceiverStatus GpsStatus { get; set; }
        [DataMember] public string Latitude { get; set; }
        [DataMember] public string Longitude { get; set; }
        [DataMember] public string Speed { get; set; }
        [DataMember] public DateTime UtcTime { get; set; }
    }
}
