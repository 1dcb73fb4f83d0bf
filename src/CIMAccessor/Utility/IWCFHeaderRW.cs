namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Utility
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// WCF でSOAP Header を読み書きします。
    /// </summary>
    public interface IWCFHeaderRW : IDisposable
    {
        /// <summary>
        /// WCFHeader で送受信する値を1件を管理するクラス。 
        /// </summary>
        WCFInfoHolder WCFHeaderInfo { get; set; }

        /// <summary>
        /// WCFHeader で送受信する値を1件を設定する。 
        /// </summary>
        /// <param name="name">WCFHeaderName</param>
        /// <param name="ns">WCFHeader の名前空間</param>
        void AddWCFHeader(string name, string ns, object value);

        /// <summary>
        /// WCFHeader で保持する値を1件を取得する。
        /// </summary>
        /// <param name="name">WCFHeaderName</param>
        /// <param name="ns">WCFHeader の名前空間</param>
        string GetWCFtHeaderValue(string name, string ns, bool ignoreException = true);

        /// <summary>
        /// WCFHeader で送受信する値を設定する。
        /// </summary>
        /// <param name="name">WCFHeaderName</param>
        /// <param name="ns">WCFHeader の名前空間</param>
        void AddWCFHeaders(string name, string ns, IDictionary<string, string> value);

        /// <summary>
        /// WCFHeader で保持する値を取得する。
        /// </summary>
        /// <param name="name">WCFHeaderName</param>
        /// <param name="ns">WCFHeader の名前空間</param>
        IDictionary<string, string> GeWCFtHeaderValues(string name, string ns, bool ignoreException = true);

        /// <summary>
        /// Operation が呼ばれる前にProxyかClientの中でWCF Headerに値を書き込みます。
        /// メソッド名から記載するHeaderを判断する。
        /// 例：setは<see cref="WCFInfoHolder.SendWCFHeaders"/> getは<see cref="WCFInfoHolder.RecvWCFHeaders"/>
        /// </summary>
        void WriteHeaderByWCFHolder(string methodName);

        /// <summary>
        /// Operation が呼ばれる前にProxyかClientの中でWCF Headerから値を取り出しWCFInfoHolderに格納します。
        /// メソッド名から値を取り出すHeaderを判断する。
        /// 例：setは<see cref="WCFInfoHolder.SendWCFHeaders"/> getは<see cref="WCFInfoHolder.RecvWCFHeaders"/>
        /// </summary>
        void ReadHeaderToWCFHolder(string methodName, bool ignoreException = true);
    }
}
