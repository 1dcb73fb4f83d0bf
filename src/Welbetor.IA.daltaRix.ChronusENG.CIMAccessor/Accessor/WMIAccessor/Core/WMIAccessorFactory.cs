/*
 * Builds one WMIAccessor over a new WMIAccessorCore at construction; GetAccessor hands back that
 * same instance on every call, so all callers share it.
 */
namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor
{
    public class WMIAccessorFactory : IAccessorFactory<IWMIAccessor>
    {
        private IWMIAccessor accessor;

        public WMIAccessorFactory()
        {
            IWMIAccessorCore core = new WMIAccessorCore();

            accessor = new WMIAccessor(core);
        }

        #region IAccessorFactory

        public IWMIAccessor GetAccessor()
        {
            return accessor;
        }

        #endregion
    }
}
