using System;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor
{
    /// <summary>
    /// Defines the <see cref="CIMAccessorFactory" />.
    /// </summary>
    public class CIMAccessorFactory : IAccessorFactory<ICIMAccessor>
    {
        /// <summary>
        /// Defines the accessor
        /// </summary>
        private ICIMAccessor accessor;

        /// <summary>
        /// Defines the adServerIPAddress
        /// </summary>
        private string adServerIPAddress;

        /// <summary>
        /// Defines the projectId
        /// </summary>
        private ProjectId projectId;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="CIMAccessorFactory"/> class.
        /// </summary>
        /// <param name="adServerIPAddress">The adServerIPAddress<see
        /// cref="string"/></param>
        /// <param name="projectId">The projectId<see
        /// cref="ProjectId"/></param>
        public CIMAccessorFactory(string adServerIPAddress, ProjectId projectId)
        {
            if (adServerIPAddress == null)
            {
                throw new ArgumentNullException("adServerIPAddress");
            }

            if (projectId == null)
            {
                throw new ArgumentNullException("projectId");
            }

            this.adServerIPAddress = adServerIPAddress;
            this.projectId = projectId;
        }

        /// <summary>
        /// Defines the syncObject
        /// </summary>
        private object syncObject = new object();

        /// <summary>
        /// The GetAccessor
        /// </summary>
        /// <returns>The <see cref="ICIMAccessor"/></returns>
        public ICIMAccessor GetAccessor()
        {
            if (accessor == null)
            {
                lock (syncObject)
                {
                    if (accessor == null)
                    {
                        accessor = new CIMAccessor(adServerIPAddress, projectId, null, null);
                    }
                }
            }
            return accessor;
        }
    }
}
