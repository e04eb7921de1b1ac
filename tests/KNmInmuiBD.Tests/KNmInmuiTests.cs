using System.Net;
using System.Net.Sockets;
using KNmInmuiBD;
using Xunit;

namespace KNmInmuiBD.Tests
{
    public class KNmInmuiTests
    {
        [Fact]
        public void ProgramLogin_SinServidor_DevuelveCeroYElError()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            KNmInmui inmui = new KNmInmui();
            inmui.Set_Appserver("localhost:" + port, "KNmInmuiWCF");
            object dataOut;
            string txtError;
            int result = inmui.ProgramLogin(new object[] { "usuario", "clave" }, out dataOut, out txtError);

            Assert.Equal(0, result);
            Assert.Equal(0, dataOut);
            Assert.Contains("localhost:" + port, txtError);
        }
    }
}
