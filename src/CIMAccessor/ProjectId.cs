namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// プロジェクト ID を表現するデータモデルです。
    /// </summary>
    [DataContract]
    public class ProjectId
    {
        /// <summary>
        /// プロジェクト ID の値を取得します。
        /// </summary>
        [DataMember]
        public string Id { get; private set; }

        /// <summary>
        /// <see cref="ProjectId"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="id">プロジェクト ID</param>
        public ProjectId(string id)
        {
            // Rejecting null here lets ToString and GetHashCode use Id without a null check. An
            // empty Id is still accepted.
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }

            this.Id = id;
        }

        /// <summary>
        /// 対象オブジェクトを表す文字列を返します。
        /// </summary>
        /// <returns>プロジェクト ID</returns>
        public override string ToString()
        {
            return this.Id;
        }

        /// <summary>
        /// 対象オブジェクトのハッシュ関数値を返します。
        /// </summary>
        /// <returns>プロジェクト ID から算出したハッシュ関数値</returns>
        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }

        /// <summary>
        /// 指定したオブジェクトが同一のものかどうかを判定します。
        /// </summary>
        /// <param name="obj">判定対象のオブジェクト</param>
        /// <returns>プロジェクト ID が等しい場合は true, それ以外の場合は false</returns>
        public override bool Equals(object obj)
        {
            var other = obj as ProjectId;
            // Equality compares only Id, matching GetHashCode, so instances with the same Id act
            // as one key in a dictionary or set. Any argument that is not a ProjectId, null
            // included, gives false.
            return other != null && object.Equals(this.Id, other.Id);
        }
    }
}
