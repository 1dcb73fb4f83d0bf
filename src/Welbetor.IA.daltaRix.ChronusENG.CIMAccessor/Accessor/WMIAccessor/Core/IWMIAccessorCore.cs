using System.Collections.Generic;
using System.Management;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor
{
    /// <summary>
    /// Interface of WMI Accessor core.
    /// </summary>
    public interface IWMIAccessorCore
    {
        /// <summary>
        /// 指定されたWMIクラスを対象とする ManagementClass オブジェクトを初期化する
        /// Call GetProperties() method to obtain a list of objects based on conditions.
        /// </summary>
        /// <param name="scope">ManagementScope オブジェクトパス．対象となる IP アドレスを指定して実行する</param>
        /// <param name="path">対象取得用のクラス名</param>
        void Initialize(string scope, string path);

        /// <summary>
        /// WMIから指定したプロパティ情報を出力する
        /// ref: http://msdn.microsoft.com/ja-jp/library/cc432084.aspx
        /// </summary>
        /// <returns></returns>
        IList<IDictionary<string, object>> GetProperties();

        /// <summary>
        /// 戻り値を文字列 (Contains the conversion fullwidth characters) に変換する
        /// </summary>
        /// <param name="o">変換したいオブジェクト</param>
        /// <returns>変換後の文字列</returns>
        string GetText(object o);

        /// <summary>
        /// 指定したレジストリパス配下のキー値を列挙する
        /// </summary>
        /// <param name="path">レジストリパス</param>
        /// <returns></returns>
        string[] EnumKey(string path);

        /// <summary>
        /// 指定したレジストリパスからString型の値を返す
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        string GetStringValue(string path, string valueName);

        /// <summary>
        /// 指定したレジストリパスからDWORD型の値を返す
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        string GetDWORDValue(string path, string valueName);

        /// <summary>
        /// date文字列よりDataTime型を返す
        /// </summary>
        /// <param name="value"></param>
        /// <param name="date"></param>
        bool ParseDate(object value, out System.DateTime date);
    }
}
