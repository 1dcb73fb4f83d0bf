namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Args
{
    using System;
    using System.Runtime.Serialization;
    using dm = Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.DataModel;

    /// <summary>
    /// GetPCInfo の引数を表現するデータモデルです。
    /// </summary>
    [DataContract]
    public class GetPCInfoArgs : AgentAccessArgs
    {
        /// <summary>
        /// Accessor へのアクセスに必要な引数を表現した構造を取得または設定します。
        /// </summary>
        [DataMember]
        public dm.EnumIdNamePair<dm.AdditionalDataType> AdditionalDataTypes
        {
            // DataContractSerializer can fill a private setter and does not run constructors, so
            // the null check below is not applied to deserialised instances.
            get;
            private set;
        }

        /// <summary>
        /// <see cref="GetPCInfoArgs"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="globalAdProjectId">AD情報</param>
        /// <param name="agentAddress">IP アドレス</param>
        /// <param name="additionalDataTypes">取得する可変長表現データの種別</param>
        public GetPCInfoArgs(GlobalADProjectID globalAdProjectId, NetworkAddress agentAddress, dm.EnumIdNamePair<dm.AdditionalDataType> additionalDataTypes)
            : base(globalAdProjectId, agentAddress)
        {
            // The base constructor runs first, so a null globalAdProjectId throws before this
            // check; agentAddress may still be null.
            if (additionalDataTypes == null)
            {
                throw new ArgumentNullException("additionalDataTypes");
            }
            this.AdditionalDataTypes = additionalDataTypes;
        }
        /// <summary>
        /// <see cref="GetPCInfoArgs"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="adServerAddress">AD サーバ IP アドレス</param>
        /// <param name="projectId">プロジェクト ID</param>
        /// <param name="agentAddress">IP アドレス</param>
        /// <param name="additionalDataTypes">取得する可変長表現データの種別</param>
        public GetPCInfoArgs(string adServerAddress, ProjectId projectId, string agentAddress, dm.EnumIdNamePair<dm.AdditionalDataType> additionalDataTypes)
            : this(new GlobalADProjectID(adServerAddress, projectId), new NetworkAddress(agentAddress), additionalDataTypes)
        {
        }
    }
}
