namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Args
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Accessor からの通信時に引数として渡すデータモデルの基底クラスです。
    /// </summary>
    [DataContract]
    public class AgentAccessArgs
    {
        /// <summary>
        /// Active Directory の AD サーバ IP アドレスとプロジェクト ID の情報を取得します。
        /// </summary>
        [DataMember]
        public GlobalADProjectID GlobalADProjectID { get; private set; }

        /// <summary>
        /// IP アドレスを取得します。
        /// </summary>
        [DataMember]
        public NetworkAddress AgentAddress { get; private set; }

        /// <summary>
        /// <see cref="AgentAccessArgs"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="globalADProjectID">AD サーバ IP アドレスとプロジェクト ID</param>
        /// <param name="agentAddress">IP アドレス</param>
        public AgentAccessArgs(
            GlobalADProjectID globalADProjectID,
            NetworkAddress agentAddress)
        {
            // Only the AD/project part is required here; AgentAddress may stay null, which
            // GetAgentAddressString, ToString, GetHashCode and Equals all allow for.
            if (globalADProjectID == null)
            {
                throw new ArgumentNullException("globalADProjectID");
            }

            this.GlobalADProjectID = globalADProjectID;
            this.AgentAddress = agentAddress;
        }

        /// <summary>
        /// <see cref="AgentAccessArgs"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="adServerAddress">AD サーバ IP アドレス</param>
        /// <param name="projectID">プロジェクト ID</param>
        /// <param name="agentAddress">IP アドレス</param>
        public AgentAccessArgs(
            string adServerAddress,
            ProjectId projectID,
            string agentAddress)
            : this(
            new GlobalADProjectID(adServerAddress, projectID),
            new NetworkAddress(agentAddress))
        {
        }

        /// <summary>
        /// 対象オブジェクトの IP アドレスを文字列型で取得します。
        /// </summary>
        /// <returns>IP アドレス</returns>
        public string GetAgentAddressString()
        {
            // AgentAddress can be null through the first constructor, so callers get null back
            // rather than an exception.
            if (this.AgentAddress == null)
            {
                return null;
            }
            else
            {
                return this.AgentAddress.Address;
            }
        }

        /// <summary>
        /// 対象オブジェクトを表す文字列を返します。
        /// </summary>
        /// <returns>対象オブジェクトの文字列表現</returns>
        public override string ToString()
        {
            // A null AgentAddress formats as an empty string, leaving nothing after "Agent=".
            return string.Format(
                System.Globalization.CultureInfo.CurrentCulture,
                "ADProject={0}, Agent={1}",
                this.GlobalADProjectID,
                this.AgentAddress);
        }

        /// <summary>
        /// 対象オブジェクトのハッシュ関数値を返します。
        /// </summary>
        /// <returns>対象オブジェクトの ADサーバ IP アドレス, IP アドレスの値から算出したハッシュ関数値</returns>
        public override int GetHashCode()
        {
            // The anonymous type hashes the same two members Equals compares, so equal instances
            // hash alike, and it accepts a null AgentAddress.
            return new { this.GlobalADProjectID, this.AgentAddress }.GetHashCode();
        }

        /// <summary>
        /// 指定したオブジェクトが同一のものかどうかを判定します。
        /// </summary>
        /// <param name="obj">判定対象のオブジェクト</param>
        /// <returns>
        /// 指定したオブジェクトの ADサーバ IP アドレス, IP アドレス が等しい同一のものの場合は true, それ以外の場合は false
        /// </returns>
        public override bool Equals(object obj)
        {
            // Anything that is not an AgentAccessArgs becomes null through "as" and compares
            // unequal. Subclasses such as GetPCInfoArgs pass the cast, and only these two members
            // are compared, so their extra data plays no part.
            return this.Equals(obj as AgentAccessArgs);
        }

        /// <summary>
        /// 指定したオブジェクトが同一のものかどうかを判定します。
        /// </summary>
        /// <param name="other">判定対象のオブジェクト</param>
        /// <returns>
        /// 指定したオブジェクトの ADサーバ IP アドレス, IP アドレス が等しい同一のものの場合は true, それ以外の場合は false
        /// </returns>
        public bool Equals(AgentAccessArgs other)
        {
            if (other == null)
            {
                return false;
            }

            // object.Equals treats two nulls as equal and otherwise defers to the member's own
            // Equals.
            if (!object.Equals(this.GlobalADProjectID, other.GlobalADProjectID))
            {
                return false;
            }

            if (!object.Equals(this.AgentAddress, other.AgentAddress))
            {
                return false;
            }

            return true;
        }
    }
}
