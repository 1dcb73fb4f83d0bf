namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Utility
{
    /// <summary>
    /// IWCFHeaderRW を作成するインターフェースです。
    /// </summary>
    public interface IWCFHeaderRWCreator
    {
        /// <summary>
        /// ユーザー情報(ユーザー名とパスワード)を加えたSOAP HeaderのXMLを作成する。
        /// </summary>
        /// <param name="holder">ユーザー情報が格納された<see cref="WCFInfoHolder"/></param>
        IWCFHeaderRW CreateWCFHeaderRW(WCFInfoHolder holder = null);
    }
}
