namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor
{
    /// <summary>
    /// Defines the <see cref="AccessorRevision" />.
    /// </summary>
    public class AccessorRevision
    {
        /// <summary>
        /// Holds the ProductName
        /// </summary>
        public const string ProductName = "CIM_Accessor_CMN";

        /// <summary>
        /// Holds the Revision
        /// </summary>
        /// <remarks>
        /// This member is modified in every release.
        /// </remarks>
        public const string Revision = "R1.03.00";
    }
}
