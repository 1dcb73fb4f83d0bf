namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor
{
    using System.Collections.Generic;

    /// <summary>
    /// WMI 情報にアクセスする方法を提供するインターフェースです。
    /// </summary>
    public interface IWMIAccessor
    {
        /// <summary>
        /// WMI の情報を取得します。
        /// </summary>
        /// <param name="ipAddress">IPアドレス</param>
        /// <param name="properties">要求された名前空間のプロパティ名称とそのプロパティネームのリスト</param>
        /// <param name="xml">取得した情報</param>
        /// <returns>取得結果</returns>
        AgentResult GetWmiInfo(string ipAddress, IDictionary<string, IList<string>> properties, out string xml);

        /// <summary>
        /// インストールされているソフトウェアの情報を取得します。
        /// </summary>
        /// <param name="ipAddress">IPアドレス</param>
        /// <param name="xml">取得した情報</param>
        /// <returns>取得結果</returns>
        AgentResult GetInstalledSoftware(string ipAddress, out string xml);
    }
}
