/*
 * Calls the local CIMAccessorService through a proxy made by a factory, invoking each operation by
 * name through reflection and turning WCF failures into CIMException with an AgentResult and a
 * detail code. The proxy field is filled lazily by ConnectIfNotConnected, from the constructor and
 * before each attempt, and Dispose closes or aborts it and sets it back to null. Every failure
 * path disposes the proxy first; connection errors then loop for another attempt while a
 * RetryChecker permits, and all other errors end the call at once.
 */
using System;
using System.Reflection;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.ServiceModel.Security;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Result;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Args;
using lib = Welbetor.IA.daltaRix.ChronusENG.CIMAccessor;
using Welbetor.IA.daltaRix.ChronusENG.CIMAgent.Utility;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Utility;
using Welbetor.IA.daltaRix.ChronusENG.Log;
namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor
{
    /// <summary>
    /// Implements ICIMAccessorService as well, so callers can use it in place of the proxy itself.
    /// </summary>
    public class CIMAccessorServiceAccessor : ICIMAccessorServiceAccessor, ICIMAccessorService
    {
        #region IDisposable

        /// <summary>
        /// Leaves the proxy field null on every path, even when an unexpected exception is
        /// rethrown, so the next call creates a fresh proxy.
        /// </summary>
        public void Dispose()
        {
            // Uses the same lock as the calls; Monitor locks are reentrant, so the error handlers
            // in CallAccessorMethodCore can call Dispose while already holding it.
            lock (this.syncObject)
            {
                var obj = this.proxy as ICommunicationObject;

                if (obj != null)
                {
                    try
                    {
                        if (obj.State == CommunicationState.Created)
                        {
                            // 未接続: Mono の WCF はここで接続してから閉じようとするため何もしない
                        }
                        else if (obj.State != CommunicationState.Faulted)
                        {
                            // Close can itself fail or time out; the catch blocks below then abort
                            // the channel instead.
                            obj.Close();
                        }
                        else
                        {
                            // A faulted channel cannot be closed gracefully, so it is aborted.
                            obj.Abort();
                        }
                    }
                    catch (CommunicationException)
                    {
                        obj.Abort();
                    }
                    catch (TimeoutException)
                    {
                        obj.Abort();
                    }
                    catch (Exception)
                    {
                        obj.Abort();
                        // Any other failure still aborts the channel and then propagates, after
                        // the finally block has cleared the field.
                        throw;
                    }
                    finally
                    {
                        this.proxy = null;
                    }
                }
                else
                {
                    // A proxy that is not an ICommunicationObject is simply dropped without
                    // closing.
                    this.proxy = null;
                }
            }
        }

        #endregion

        #region ctor

        #region field
        private ICIMAccessorServiceProxyFactory factory;
        /// <summary>
        /// Null until ConnectIfNotConnected creates it and again after Dispose; it is read and
        /// written only under syncObject.
        /// </summary>
        private ICIMAccessorService proxy;
        /// <summary>
        /// Guards proxy across the constructor, Dispose and each call, so calls on one instance run
        /// one at a time.
        /// </summary>
        private object syncObject = new object();
        private ILogger logger;
        #endregion field

        /// <summary>
        /// Without a factory the default CIMAccessorServiceProxyFactory is used; the proxy is
        /// created at once, but creating a WCF client does not open it, so it can still be in the
        /// Created state when Dispose runs.
        /// </summary>
        public CIMAccessorServiceAccessor(ICIMAccessorServiceProxyFactory factory = null)
        {
            if (factory == null)
            {
                factory = new CIMAccessorServiceProxyFactory();
            }

            lock (this.syncObject)
            {
                this.factory = factory;
                this.logger = LoggerManager.Instance.GetLoggerByObject(this);
                this.ConnectIfNotConnected();
            }
        }

        #endregion ctor

        #region private method

        /// <summary>
        /// Creates a proxy only when none exists, so calls reuse one proxy until Dispose clears it.
        /// </summary>
        private void ConnectIfNotConnected()
        {
            if (this.proxy == null)
            {
                this.proxy = this.factory.Create();
            }
        }

        private T CreateErrorXml<T>(string name, AgentResult result)
            where T : XMLRetValBase, new()
        {
            return new T() { XML = new lib.Result.ErrorXml(name, result).GetXml() };
        }

        /// <summary>
        /// リトライを行います。
        /// </summary>
        /// <typeparam name="T">リターン値の型</typeparam>
        /// <param name="name">メソッド名</param>
        /// <param name="objs">引数</param>
        private T CallAccessorMethodCore<T>(string name, ref object[] objs)
            where T : XMLRetValBase, new()
        {
            // The whole retry loop, including the remote call, runs under the lock.
            lock (this.syncObject)
            {
                var result = default(T);
                // A new checker per call, so reconnect attempts are counted for this call only.
                var checker = new RetryChecker();
                while (true)
                {
                    // After a failed attempt has disposed the proxy, this builds a new one so the
                    // retry runs on a new channel.
                    this.ConnectIfNotConnected();

                    using (new MethodLogger(this.logger, "localhost", name))
                    {
                        try
                        {
                            // Looks up a public method named name on the proxy's runtime type and
                            // invokes it with objs, so name must match a proxy method exactly; an
                            // exception thrown inside that method arrives wrapped in
                            // TargetInvocationException.
                            result = (T)this.proxy.GetType().InvokeMember(
                                name,
                                BindingFlags.InvokeMethod,
                                null,
                                this.proxy,
                                objs);
                            this.logger.Debug("Result Xml:\n" + result.XML);
                        }
                        catch (TargetInvocationException e)
                        {
                            // The inner exception is classified in a fixed order:
                            // ActionNotSupportedException and both security exceptions derive from
                            // CommunicationException, so they must be tested before the
                            // communication check or they would be retried as connection errors.
                            if (e.InnerException != null)
                            {
                                Exception innerException = e.InnerException;

                                // 要求されたメソッドが存在しない
                                if (innerException is ActionNotSupportedException)
                                {
                                    // Each failure branch disposes the proxy before throwing, so
                                    // the next call starts with a new one.
                                    this.Dispose();

                                    this.logger.Error(
                                        string.Format("{0} is not supported.", name), innerException);

                                    // A CIMException thrown from this catch block is not caught by
                                    // the catch (Exception) clause of the same try, so it reaches
                                    // the caller unchanged.
                                    throw new CIMException(AgentResult.NotSupported, ErrorCodeDetailCIMAgent.AccessorServiceMethodNotFound
                                        , string.Format("{0} is not supported.", name), innerException);
                                }

                                // 認証エラー
                                if (innerException is SecurityNegotiationException
                                    || innerException is SecurityAccessDeniedException)
                                {
                                    this.Dispose();

                                    this.logger.Error(
                                        string.Format("{0} is failed. (PermissionError)", name), innerException);

                                    throw new CIMException(AgentResult.Failed, ErrorCodeDetailCIMAgent.AccessorServiceWcfUserAuthentificationError
                                       , string.Format("{0} is failed. (PermissionError)", name), innerException);
                                }

                                // 接続エラー
                                // Mono の net.tcp は接続できないとき SocketException を返す
                                if (innerException is CommunicationException || innerException is System.Net.Sockets.SocketException)
                                {
                                    this.Dispose();

                                    // Only connection errors retry: while the checker allows it,
                                    // the count rises and the loop restarts, and leaving the using
                                    // block on continue also ends this attempt's MethodLogger.
                                    if (checker.ShallRetry(false))
                                    {
                                        this.logger.Info("Try to reconnect with CIMAccessorService.");
                                        checker.CountUp();
                                        continue;
                                    }

                                    this.logger.Error(
                                        string.Format("Connection Error:{0}", name), innerException);

                                    // Once the checker refuses, the connection error is reported
                                    // as Failed with the communication error detail.
                                    throw new CIMException(AgentResult.Failed, ErrorCodeDetailCIMAgent.AccessorServiceCommunicationError
                                      , string.Format("Connection Error:{0}", name), innerException);
                                }

                                // タイムアウト
                                if (innerException is TimeoutException)
                                {
                                    // TimeoutException is not a CommunicationException, so
                                    // timeouts come here and fail without a retry.
                                    this.Dispose();

                                    this.logger.Error(
                                        string.Format("{0} is failed. (Timeout)", name), innerException);

                                    throw new CIMException(AgentResult.Failed, ErrorCodeDetailCIMAgent.AccessorServiceTimeoutError
                                        , string.Format("{0} is failed. (Timeout)", name), innerException);
                                }

                                // そのほか
                                this.Dispose();

                                this.logger.Error(
                                    string.Format("{0} is failed.", name), innerException);

                                throw new CIMException(AgentResult.Failed, ErrorCodeDetailCIMAgent.InternalError
                                         , string.Format("{0} is failed.", name), innerException);
                            }
                            else
                            {
                                // With no inner exception, the wrapper itself is logged and
                                // attached as the cause.
                                this.Dispose();

                                this.logger.Error(
                                    string.Format("{0} is failed.", name), e);

                                throw new CIMException(AgentResult.Failed, ErrorCodeDetailCIMAgent.InternalError
                                         , string.Format("{0} is failed.", name), e);
                            }
                        }
                        catch (Exception e)
                        {
                            // Catches failures outside the invoked method, such as a missing
                            // method in the reflection lookup or a failed cast of the result to T,
                            // and reports them as InternalError.
                            this.Dispose();

                            this.logger.Error(
                                string.Format("{0} is failed.", name), e);

                            throw new CIMException(AgentResult.Failed, ErrorCodeDetailCIMAgent.InternalError
                                       , string.Format("{0} is failed.", name), e);
                        }

                        // Returning here releases both the MethodLogger and the lock; the loop
                        // repeats only through continue.
                        return result;
                    }
                }
            }
        }

        /// <summary>
        /// 指定された接続先の Accessor から最新情報を取得します。
        /// </summary>
        /// <param name="name">メソッド名</param>
        /// <param name="args">引数</param>
        /// <returns>Accessor が保持するデータ</returns>
        private GetAgentStatusRetVal CallAccessorMethod(string name, AgentAccessArgs args)
        {
            // InvokeMember takes its arguments as an array, so the single argument is wrapped; the
            // overload picked fixes the result type.
            var objs = new object[] { args };

            return this.CallAccessorMethodCore<GetAgentStatusRetVal>(name, ref objs);
        }

        /// <summary>
        /// GetPCInfoArgs derives from AgentAccessArgs, so a GetPCInfoArgs argument selects this
        /// more specific overload and a GetPCInfoRetVal result.
        /// </summary>
        private GetPCInfoRetVal CallAccessorMethod(string name, GetPCInfoArgs args)
        {
            var objs = new object[] { args };

            return this.CallAccessorMethodCore<GetPCInfoRetVal>(name, ref objs);
        }
        #endregion

        #region ICIMAccessorService

        public GetAgentStatusRetVal GetAgentStatus(AgentAccessArgs args)
        {
            // GetCurrentMethod().Name yields "GetAgentStatus", which CallAccessorMethodCore
            // invokes on the proxy by that name, so this method's name must match the proxy's.
            return this.CallAccessorMethod(MethodBase.GetCurrentMethod().Name, args);
        }

        public GetPCInfoRetVal GetPCInfo(GetPCInfoArgs args)
        {
            return this.CallAccessorMethod(MethodBase.GetCurrentMethod().Name, args);
        }
        #endregion
    }
}
