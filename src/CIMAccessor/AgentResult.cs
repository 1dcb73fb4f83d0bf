/*
 * Result codes an agent operation can report, numbered 0 (None) through 7 (NotSupported).
 */
namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor
{
    public enum AgentResult
    {
        None = 0x00,
        Success = 0x01,
        Failed = 0x02,
        Busy = 0x03,
        LicenseError = 0x04,
        PermissionError = 0x05,
        Uncertain = 0x06,
        NotSupported = 0x07,
    }

}
