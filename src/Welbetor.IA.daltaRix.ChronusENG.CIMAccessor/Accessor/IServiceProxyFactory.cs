namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor
{
    /// <summary>
    /// 接続クライアントのファクトリインタフェースです。
    /// </summary>
    public interface IServiceProxyFactory<T>
        where T : class
    {
        /// <summary>
        /// 接続クライアントを生成します。
        /// </summary>
        /// <returns>接続クライアント</returns>
        T Create();
    }
}
