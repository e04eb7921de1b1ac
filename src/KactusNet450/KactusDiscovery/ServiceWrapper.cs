using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        private T g_channel;

        public ServiceWrapper(String pStServidor, String pStServicio)
        {
            // SecurityMode.None must match the server's binding. pStServidor may carry a port, as
            // host:port.
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress address = new EndpointAddress("net.tcp://" + pStServidor + "/" + pStServicio);
            g_channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }

        public T Channel
        {
            get { return g_channel; }
        }
    }
}
