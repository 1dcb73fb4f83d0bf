/*
 * Contract for fetching WMI data: GetPCInfoByWMI takes AD, project and target address arguments
 * and returns XML with attachments.
 */
namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor
{
    using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Args;
    using ret = Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Result;

    public interface IWMIDataAcquirer
    {
        /// <summary>
        /// WMI情報を取得します。
        /// </summary>
        ret.GetPCInfoByWMIRetVal GetPCInfoByWMI(GetPCInfoByWMIArgs args);
    }
}
