// Stand-in for KactusDiscovery.ServiceWrapper<T>, from the maker's own KactusDiscovery library, which can't be had.
// It opens a WCF channel over net.tcp to the service valueB of the application server at valueA.
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress(valueA + "/" + valueB));
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
