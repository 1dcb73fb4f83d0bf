namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Utility
{
    public interface IClientContext
    {
        /// <summary>
        /// 呼び出し元 IP アドレスを取得する。
        /// </summary>
        string GetIPAddress();
    }
}
