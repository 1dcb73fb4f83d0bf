namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor
{
    using System;

    /// <summary>
    /// CIMAccessorService に接続する通信クライアントのインタフェースです。
    /// </summary>
    public interface ICIMAccessorServiceAccessor : ICIMAccessorService, IDisposable
    {
    }
}
