using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        // valueA: host del servidor de aplicaciones; valueB: su puerto.
        public ServiceWrapper(string valueA, string valueB)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            string address = "net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name.Substring(1);
            Channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }
    }
}
