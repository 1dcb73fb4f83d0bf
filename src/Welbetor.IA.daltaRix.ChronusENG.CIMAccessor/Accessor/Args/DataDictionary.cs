/*
 * Data-contract string-to-string dictionary whose Merge builds a new instance from both inputs,
 * with the argument's value winning on a duplicate key.
 */
namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Args
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// データ記憶域を表現したデータモデルです。
    /// </summary>
    [DataContract]
    public class DataDictionary : Dictionary<string, string>
    {
        /// <summary>
        /// <see cref="DataDictionary"/> のインスタンスを初期化します。
        /// </summary>
        public DataDictionary()
        {
            // do nothing.
        }

        /// <summary>
        /// Private, so only code inside this class, here Merge, builds an instance from an existing
        /// dictionary.
        /// </summary>
        private DataDictionary(Dictionary<string, string> dic)
            : base(dic)
        {
            // do nothing.
        }
        /// <summary>
        /// 指定された属性を結合し、マージする。
        /// </summary>
        /// <param name="dic">マージ対象の添付ファイル属性</param>
        /// <returns>結合・重複解決された添付ファイル属性</returns>
        public DataDictionary Merge(DataDictionary dic)
        {
            // The receiver's pairs come first in Concat and Last takes the final one per key, so
            // {k:x} merged with {k:y} yields {k:y}; a null argument makes Concat throw.
            return new DataDictionary(
                this.Concat(dic).GroupBy(x => x.Key).ToDictionary(x => x.Key, x => x.Last().Value));
        }
    }
}
