using System.Collections.Generic;
using System.Linq;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor
{
    /// <summary>
    /// Defines the <see cref="AgentResultPriority" />.
    /// </summary>
    public class AgentResultPriority
    {
        /// <summary>
        /// Holds the PriorityList
        /// </summary>
        private static IList<AgentResult> PriorityList = new List<AgentResult>()
        {
            AgentResult.PermissionError,
            AgentResult.LicenseError,
            AgentResult.Busy,
            AgentResult.Failed,
            AgentResult.Uncertain,
            AgentResult.Success,
            AgentResult.NotSupported,
        };

        /// <summary>
        /// The GetWorstResult
        /// </summary>
        /// <param name="result">The result<see cref="AgentResult"/></param>
        /// <param name="subResult">The subResult<see cref="AgentResult"/></param>
        /// <returns>The <see cref="AgentResult"/></returns>
        public static AgentResult GetWorstResult(AgentResult result, AgentResult subResult)
        {
            return GetWorstResult(new List<AgentResult>() { result, subResult });
        }

        /// <summary>
        /// The GetWorstResult
        /// </summary>
        /// <param name="resultList">The resultList<see cref="IEnumerable{AgentResult}"/></param>
        /// <returns>The <see cref="AgentResult"/></returns>
        public static AgentResult GetWorstResult(IEnumerable<AgentResult> resultList)
        {
            var worstIndex = resultList.Where(r => PriorityList.IndexOf(r) >= 0)
                .Select(r => PriorityList.IndexOf(r)).Min();
            return PriorityList[worstIndex];
        }
    }
}
