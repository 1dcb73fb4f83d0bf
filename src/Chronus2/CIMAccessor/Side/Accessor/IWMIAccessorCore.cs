namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// WMIの管理情報を取得するインターフェースです。
    /// </summary>
    public interface IWMIAccessorCore
    {
        /// <summary>
        /// 名前空間を指定して WMI にアクセスするための ManagementScope と ManagementClass と Key の取得に必要な ManagementPath を初期化します。
        /// </summary>
        /// <param name="scope">アクセスする名前空間</param>
        /// <param name="path">初期化するオブジェクトへのパス</param>
        void Initialize(string scope, string path);

        /// <summary>
        /// WMIからオブジェクトのプロパティのリストを取得します。
        /// </summary>
        /// <returns>オブジェクトのプロパティのリスト</returns>
        IList<IDictionary<string, object>> GetProperties();

        /// <summary>
        /// 指定されたオブジェクトを表す文字列を返します。
        /// </summary>
        /// <param name="o">オブジェクト</param>
        /// <returns>指定されたオブジェクトを表す文字列</returns>
        string GetText(object o);

        /// <summary>
        /// WMIにアクセスするためのPathオブジェクトが指す場所にあるレジストリのすべてのサブキーの名前を文字列配列で取得します。
        /// </summary>
        /// <param name="path">パス</param>
        /// <returns>レジストリのすべてのサブキー名の配列</returns>
        string[] EnumKey(string path);

        /// <summary>
        /// string型の値を取得します。
        /// </summary>
        /// <param name="path">文字列値検索パス</param>
        /// <param name="valueName">文字列値名前</param>
        /// <returns>指定した値</returns>
        string GetStringValue(string path, string valueName);

        /// <summary>
        /// DWORD 値を取得します。
        /// </summary>
        /// <param name="path">DWORD 値検索パス</param>
        /// <param name="valueName">DWORD 値名前</param>
        /// <returns>指定した値</returns>
        string GetDWORDValue(string path, string valueName);

        /// <summary>
        /// WMI にアクセスする際にアクセスするオブジェクトの WMI-Path が変換し、日付として解釈できるかを調べます。
        /// </summary>
        /// <param name="value">日付型に変換する前のオブジェクト</param>
        /// <param name="date">変換した DateTime オブジェクト</param>
        /// <returns>日付型に変換に成功したかどうか</returns>
        bool ParseDate(object value, out DateTime date);
    }
}
