namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Args
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// AD情報を保持するデータモデルです。
    /// </summary>
    [DataContract]
    public class GlobalADProjectID
    {
        /// <summary>
        /// Active Directory サーバアドレスを取得します。
        /// </summary>
        [DataMember]
        public string ADServerAddress { get; private set; }

        /// <summary>
        /// プロジェクト ID を取得します。
        /// </summary>
        [DataMember]
        public ProjectId ProjectID { get; private set; }

        /// <summary>
        /// <see cref="GlobalADProjectID"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="adServerAddress">AD サーバアドレス</param>
        /// <param name="projectID">プロジェクト ID</param>
        public GlobalADProjectID(string adServerAddress, ProjectId projectID)
        {
            // Only null is refused; an empty or malformed server address is kept, unlike
            // NetworkAddress, which also rejects an empty string.
            if (adServerAddress == null)
            {
                throw new ArgumentNullException("adServerAddress");
            }

            if (projectID == null)
            {
                throw new ArgumentNullException("projectID");
            }

            this.ADServerAddress = adServerAddress;
            this.ProjectID = projectID;
        }

        /// <summary>
        /// 対象オブジェクトを表す文字列を返します。
        /// </summary>
        /// <returns>ADサーバアドレス / プロジェクトIDの文字列表現 </returns>
        public override string ToString()
        {
            // Yields "server/project", with the second part taken from ProjectId's own ToString.
            return string.Format(
                System.Globalization.CultureInfo.CurrentCulture,
                "{0}/{1}",
                this.ADServerAddress,
                this.ProjectID);
        }

        /// <summary>
        /// 対象オブジェクトのハッシュ関数値を返します。
        /// </summary>
        /// <returns>対象オブジェクトの ADサーバアドレス, プロジェクトID、の値から算出したハッシュ関数値</returns>
        public override int GetHashCode()
        {
            // Hashes the same two members Equals compares, so equal instances produce equal
            // hashes.
            return new { this.ADServerAddress, this.ProjectID }.GetHashCode();
        }

        /// <summary>
        /// 指定したオブジェクトが同一のものかどうかを判定します。
        /// </summary>
        /// <param name="obj">判定対象のオブジェクト</param>
        /// <returns>
        /// 指定したオブジェクトの ADサーバアドレス / プロジェクトID が等しい同一のものの場合は true, それ以外の場合は false
        /// </returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as GlobalADProjectID);
        }

        /// <summary>
        /// 指定したオブジェクトが同一のものかどうかを判定します。
        /// </summary>
        /// <param name="other">判定対象のオブジェクト</param>
        /// <returns>
        /// 指定したオブジェクトの ADサーバアドレス / プロジェクトID が等しい同一のものの場合は true, それ以外の場合は false
        /// </returns>
        public bool Equals(GlobalADProjectID other)
        {
            if (other == null)
            {
                return false;
            }

            // object.Equals on two strings compares ordinally and case-sensitively, so "SERVER"
            // and "server" differ.
            if (!object.Equals(this.ADServerAddress, other.ADServerAddress))
            {
                return false;
            }

            // Whether two separately built project IDs match depends on how ProjectId defines
            // Equals.
            if (!object.Equals(this.ProjectID, other.ProjectID))
            {
                return false;
            }

            return true;
        }
    }
}
