/*
 * Factory whose GetAccessor returns a new CIMAccessorServiceAccessor with the default proxy
 * factory on every call.
 */
namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor
{
    /// <summary>
    /// 通信クライアントファクトリ
    /// </summary>
    public class CIMAccessorServiceAccessorFactory :
        IAccessorFactory<ICIMAccessorServiceAccessor>
    {
        /// <summary>
        /// 通信クライアントを作成する
        /// </summary>
        /// <returns>通信クライアント</returns>
        public ICIMAccessorServiceAccessor GetAccessor()
        {
            // The accessor's constructor creates its proxy immediately.
            return new CIMAccessorServiceAccessor();
        }
    }
}
