/*
 * Plain data holders for an agent's status: its IP address, an enable flag, a revision, and a list
 * of per-type records. Each record pairs a type name with a comparison revision, a revision-info
 * flag and an agent revision.
 */
using System;
using System.Collections.Generic;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.DataModel
{
    public class AgentStatus
    {
        /// <summary>
        /// IPアドレス
        /// </summary>
        public string IPAddress { get; set; }

        /// <summary>
        /// 有効/無効を示すフラグ
        /// </summary>
        public bool IsEnable { get; set; }

        /// <summary>
        /// リビジョン
        /// </summary>
        public string Revision { get; set; }

        /// <summary>
        /// 型名とアップデート番号紐付けList
        /// </summary>
        public IList<ProductRevision> Revisions { get; set; }
    }

    public class ProductRevision
    {
        /// <summary>
        /// Shorter form for callers without an agent revision, which sets CimRevision to an empty
        /// string rather than null.
        /// </summary>
        public ProductRevision(string type, string revision, bool isEnableRevInf) : this(type, revision, isEnableRevInf, "")
        {
        }

        /// <summary>
        /// Stores the four values as given with no checks, so any of the strings may be null.
        /// </summary>
        public ProductRevision(string type, string revision, bool isEnableRevInf, string cimRevision)
        {
            this.Type = type;
            this.Revision = revision;
            this.IsEnableRevInf = isEnableRevInf;
            this.CimRevision = cimRevision;
        }

        /// <summary>
        /// 型名
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 比較用アップデート番号
        /// </summary>
        public string Revision { get; set; }

        /// <summary>
        /// リビジョン情報有効/無効を示すフラグ
        /// </summary>
        public bool IsEnableRevInf { get; set; }

        /// <summary>
        /// CIM Agent アップデート番号
        /// </summary>
        public string CimRevision { get; set; }
    }

}//namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.DataModel
