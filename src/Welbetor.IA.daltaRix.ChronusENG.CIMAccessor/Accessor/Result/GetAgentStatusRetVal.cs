namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Result
{
    using System.Runtime.Serialization;

    /// <summary>
    /// GetAgentStatusRetVal のデータモデルです。
    /// </summary>
    [DataContract]
    public class GetAgentStatusRetVal : XMLRetValBase
    {
        /// <summary>
        /// <see cref="GetAgentStatusRetVal"/> のインスタンスを初期化します。
        /// </summary>
        public GetAgentStatusRetVal()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// <see cref="GetAgentStatusRetVal"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="xml">XML形式のステータス</param>
        public GetAgentStatusRetVal(string xml)
            : base(xml)
        {
        }
    }
}
