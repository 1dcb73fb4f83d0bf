namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor
{
    /// <summary>
    /// 接続クライアントのファクトリインタフェースです。
    /// </summary>
    public interface IAccessorFactory<T>
        where T : class
    {
        /// <summary>
        /// 接続クライアントを生成します。
        /// </summary>
        /// <returns>接続クライアント</returns>
        T GetAccessor();
    }
}
