namespace Welbetor.IA.daltaRix.ChronusENG.CIMAgent.Utility
{
    /// <summary>
    /// Counts the tries of an operation and tells whether it shall be tried again.
    /// </summary>
    public class RetryChecker
    {
        /// <summary>
        /// How many times a failed operation is tried again.
        /// </summary>
        public const int MaxRetryCount = 3;

        /// <summary>
        /// Defines the count of the retries so far.
        /// </summary>
        private int count;

        /// <summary>
        /// Tells whether the operation shall be tried again.
        /// </summary>
        /// <param name="succeeded">Whether the last try succeeded</param>
        /// <returns>true when the last try failed and the retries are not used up</returns>
        public bool ShallRetry(bool succeeded)
        {
            return !succeeded && count < MaxRetryCount;
        }

        /// <summary>
        /// Counts one retry.
        /// </summary>
        public void CountUp()
        {
            count++;
        }
    }
}
