namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor
{
    /// <summary>
    /// AD サーバ上のプロジェクトへのアクセス権を確認するインタフェースです。
    /// </summary>
    public interface IADServerAccess
    {
        /// <summary>
        /// AD サーバ上に project が存在するか確認し、アクセス権の有無を返します。
        /// </summary>
        /// <param name="adServerAddress">AD サーバ IP アドレス</param>
        /// <param name="projectId">プロジェクト ID</param>
        /// <returns>アクセス権がある場合は true</returns>
        bool HasAccessRights(string adServerAddress, ProjectId projectId);
    }
}
