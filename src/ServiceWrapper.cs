/*
 * Creates a WCF client channel for contract T over net.tcp without security, from a host and port.
 */
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string servidor, string puerto)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            // The path drops the type name's first letter, so a contract named IKNmTInteWCF gives
            // /KNmTInteWCF.
            string address = "net.tcp://" + servidor + ":" + puerto + "/" + typeof(T).Name.Substring(1);
            Channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }
    }
}
