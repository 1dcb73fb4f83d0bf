/*
 * Flag set of additional data kinds; SystemDefine and UserDefine combine by bitwise OR, and All
 * sets all low 16 bits.
 */
namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.DataModel
{
    using System;
    using System.Runtime.Serialization;
    [DataContract]
    [Flags]
    public enum AdditionalDataType
    {
        [EnumMember]
        None = 0x0000,
        [EnumMember]
        SystemDefine = 0x0001,
        [EnumMember]
        UserDefine = 0x0002,
        [EnumMember]
        All = 0xFFFF
    }
}
