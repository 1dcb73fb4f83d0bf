namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor
{
    /// <summary>
    /// 通信クライアントのファクトリインタフェースです。
    /// </summary>
    public interface ICIMAccessorServiceProxyFactory
    {
        /// <summary>
        /// 通信クライアントを生成します。
        /// </summary>
        /// <returns>通信クライアント</returns>
        ICIMAccessorService Create();
    }
}
