/*
 * Pairs a service type with the identifier of the provider that offers it; both are plain settable
 * strings with no checks, and the constructor takes the service type first and the provider ID
 * second.
 */
namespace Mivolin.Integ.Domain
{
    public class ServiceProviderInformation
    {
        private string _providerId = null;
        private string _serviceType = null;

        public string ProviderId
        {
            get { return _providerId; }
            set { _providerId = value; }
        }

        public string ServiceType
        {
            get { return _serviceType; }
            set { _serviceType = value; }
        }

        public ServiceProviderInformation(string serviceType, string providerID)
        {
            this.ProviderId = providerID;
            this.ServiceType = serviceType;
        }
    }
}
