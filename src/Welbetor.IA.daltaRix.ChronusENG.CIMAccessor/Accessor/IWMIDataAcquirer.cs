namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor
{
    using argsA=Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Args;
    using ret = Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Result;

    public interface IWMIDataAcquirer
    {
        /// <summary>
        /// WMI情報を取得します。
        /// </summary>
        ret.GetPCInfoByWMIRetVal GetPCInfoByWMI(argsA.GetPCInfoByWMIArgs args);
    }
}
