/*
 * Each GetAccessor call creates a fresh WMIDataAcquirer with its default WMI factory and AD access
 * checker.
 */
namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor
{
    public class WMIDataAcquirerFactory : IAccessorFactory<IWMIDataAcquirer>
    {
        public WMIDataAcquirerFactory()
        {
        }

        #region IAccessorFactory

        public IWMIDataAcquirer GetAccessor()
        {
            return new WMIDataAcquirer();
        }

        #endregion
    }
}
