namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Args
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// 通信情報を表現するデータモデルです。
    /// </summary>
    [DataContract]
    public class NetworkAddress
    {
        /// <summary>
        /// IP アドレスを取得または設定します。
        /// </summary>
        [DataMember]
        public string Address { get; private set; }

        /// <summary>
        /// <see cref="NetworkAddress"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="address">アドレス</param>
        /// <exception cref="System.ArgumentNullException">
        /// address が null です。
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// address が空文字 string.Empty です。
        /// </exception>
        public NetworkAddress(string address)
        {
            // Only null and exactly "" are rejected; whitespace or non-IP text such as "abc" is
            // stored as given.
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }

            if (address == string.Empty)
            {
                throw new ArgumentException("address cannot be empty.", "address");
            }

            this.Address = address;
        }

        /// <summary>
        /// 対象オブジェクトを表す文字列を返します。
        /// </summary>
        /// <returns>IP アドレス</returns>
        public override string ToString()
        {
            return this.Address;
        }

        /// <summary>
        /// 対象オブジェクトのハッシュ関数値を返します。
        /// </summary>
        /// <returns>対象オブジェクトの IP アドレスから算出したハッシュ関数値</returns>
        public override int GetHashCode()
        {
            // The constructor keeps Address non-null, but an instance filled by
            // DataContractSerializer skips that check.
            return this.Address.GetHashCode();
        }

        /// <summary>
        /// 指定したオブジェクトが同一のものかどうかを判定します。
        /// </summary>
        /// <param name="obj">判定対象のオブジェクト</param>
        /// <returns>
        /// 指定したオブジェクトの IP アドレスが等しい同一のものの場合は true, それ以外の場合は false
        /// </returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as NetworkAddress);
        }

        /// <summary>
        /// 指定したオブジェクトが同一のものかどうかを判定します。
        /// </summary>
        /// <param name="other">判定対象のオブジェクト</param>
        /// <returns>
        /// 指定したオブジェクトの IP アドレスが等しい同一のものの場合は true, それ以外の場合は false
        /// </returns>
        public bool Equals(NetworkAddress other)
        {
            if (other == null)
            {
                return false;
            }

            return object.Equals(this.Address, other.Address);
        }
    }
}
