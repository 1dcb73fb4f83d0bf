namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Args
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// GetPCInfoByWMIArgs の引数を表現するデータモデルです。
    /// </summary>
    [DataContract]
    public class GetPCInfoByWMIArgs
    {
        /// <summary>
        /// Active Directory の private IP アドレスとプロジェクト ID の情報を取得します。
        /// </summary>
        [DataMember]
        public GlobalADProjectID GlobalADProjectID { get; private set; }

        /// <summary>
        /// IP アドレスを取得します。
        /// </summary>
        [DataMember]
        public NetworkAddress TargetAddress { get; private set; }

        /// <summary>
        /// <see cref="GetPCInfoByWMIArgs"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="globalADProjectID">AD サーバ IP アドレスとプロジェクト ID</param>
        /// <param name="targetAddress">IP アドレス</param>
        public GetPCInfoByWMIArgs(
            GlobalADProjectID globalADProjectID,
            NetworkAddress targetAddress)
        {
            // Unlike AgentAccessArgs, both parts are required here. There is no Equals override,
            // so two instances with equal values still compare by reference.
            if (globalADProjectID == null)
            {
                throw new ArgumentNullException("globalADProjectID");
            }

            // Only the first constructor can reach this check; the string overload fails earlier
            // inside NetworkAddress on a null or empty address.
            if (targetAddress == null)
            {
                throw new ArgumentNullException("targetAddress");
            }

            this.GlobalADProjectID = globalADProjectID;
            this.TargetAddress = targetAddress;
        }

        /// <summary>
        /// <see cref="GetPCInfoByWMIArgs"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="adServerAddress">AD サーバ IP アドレス</param>
        /// <param name="projectID">プロジェクト ID</param>
        /// <param name="targetAddress">IP アドレス</param>
        public GetPCInfoByWMIArgs(
            string adServerAddress,
            ProjectId projectID,
            string targetAddress)
            : this(
            new GlobalADProjectID(adServerAddress, projectID),
            new NetworkAddress(targetAddress))
        {
        }
    }
}
