/*
 * String-to-string dictionary whose Merge returns a new dictionary of both inputs' pairs and
 * leaves both inputs unchanged.
 */
namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Args
{
    using System.Collections.Generic;
    using System.Linq;

    public class AttachmentsDictionary : Dictionary<string, string>
    {
        public AttachmentsDictionary()
        {
            // do nothing.
        }

        private AttachmentsDictionary(Dictionary<string, string> dic)
            :base(dic)
        {
            // do nothing.
        }
        /// <summary>
        /// 指定された属性を結合し、マージする。
        /// </summary>
        /// <param name="dic">マージ対象の添付ファイル属性</param>
        /// <returns>結合・重複解決された添付ファイル属性</returns>
        public AttachmentsDictionary Merge(AttachmentsDictionary dic)
        {
            // Concat puts this instance's pairs before the argument's, so Last keeps the
            // argument's value on a shared key: {a:1} merged with {a:2,b:3} gives {a:2,b:3}.
            return new AttachmentsDictionary(
                this.Concat(dic).GroupBy(x => x.Key).ToDictionary(x => x.Key, x => x.Last().Value));
        }
    }
}
