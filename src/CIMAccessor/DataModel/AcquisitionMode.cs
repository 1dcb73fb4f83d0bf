/*
 * Serializable acquisition mode with two values, Normal (1) and Boost (2).
 */
namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.DataModel
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum AcquisitionMode
    {
        [EnumMember]
        Normal = 1,
        [EnumMember]
        Boost = 2
    }
}
