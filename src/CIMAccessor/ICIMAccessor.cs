namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor
{
	using System.Collections.Generic;
	using dm = Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.DataModel;

	/// <summary>
	/// CIMAccessor が動作する Agent より情報を取得する方法を提供するインタフェースです。
	/// </summary>
	public interface ICIMAccessor
	{
		/// <summary>
		/// Agent のステータス情報を取得します。
		/// </summary>
		/// <param name="ipAddress">アクセス対象を特定する IP アドレス</param>
		/// <returns>ステータス</returns>
		dm.AgentStatus GetAgentStatus(string ipAddress);

		/// <summary>
		/// Agent の管理情報を取得します。
		/// </summary>
		/// <param name="ipAddress">アクセス対象を特定する IP アドレス</param>
		/// <param name="additionalDataTypes">取得する AdditionalData を表す列挙型の論理和</param>
		/// <param name="attachments">取得する添付ファイル</param>
		/// <param name="additionalData">取得した可変長表現データの名前/値 ペア</param>
		/// <returns>取得したデータ</returns>
		string GetPCInfo(string ipAddress, dm.AdditionalDataType additionalDataTypes, out IDictionary<string, string> attachments, out IDictionary<dm.AdditionalDataType, IDictionary<string, byte[]>> additionalData);

		/// <summary>
		/// Windows PC の WMI の管理情報を取得します。
		/// </summary>
		/// <param name="ipAddress">アクセス対象を特定する IP アドレス</param>
		/// <param name="attachments">取得する添付ファイル</param>
		/// <returns>取得したデータ</returns>
		string GetPCInfoByWMI(string ipAddress, out IDictionary<string, string> attachments);
	}
}
