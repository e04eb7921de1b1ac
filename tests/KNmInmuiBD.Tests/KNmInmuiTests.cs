using System;
using System.IO;
using System.Runtime.InteropServices;
using KNmInmuiBD;
using Xunit;

namespace KNmInmuiBD.Tests
{
    public class KNmInmuiTests : IClassFixture<Servidor>
    {
        private Servidor g_servidor;

        /// <summary>
        /// xUnit passes in the one Servidor it built for this class, and that process stays up
        /// until all of the class's tests are done.
        /// </summary>
        public KNmInmuiTests(Servidor pServidor)
        {
            g_servidor = pServidor;
        }

        [Fact]
        public void ProgramLogin_SinServidor_DevuelveCeroYElError()
        {
            // The port was free when checked and no server is started on it, so the login cannot
            // connect. The test expects 0 both as the result and as dataOut, with the address
            // named in the error text.
            int port = Servidor.PuertoLibre();
            KNmInmui inmui = new KNmInmui();
            inmui.Set_Appserver("localhost:" + port, "KNmInmuiWCF");
            object dataOut;
            string txtError;
            int result = inmui.ProgramLogin(new object[] { "usuario", "clave" }, out dataOut, out txtError);

            Assert.Equal(0, result);
            Assert.Equal(0, dataOut);
            Assert.Contains("localhost:" + port, txtError);
        }

        [Fact]
        public void ProgramLogin_ConYSinUsuario()
        {
            // Built by hand instead of with Conectar, which throws whenever the login does not
            // return 0.
            KNmInmui inmui = new KNmInmui();
            inmui.Set_Appserver("localhost:" + g_servidor.Puerto, "KNmInmuiWCF");
            object dataOut;
            string txtError;

            Assert.Equal(0, inmui.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out txtError));
            Assert.Equal("ana", ((object[])dataOut)[0]);
            Assert.IsType<DateTime>(((object[])dataOut)[1]);
            Assert.Equal(1, inmui.ProgramLogin(new object[] { "", "clave" }, out dataOut, out txtError));
            Assert.Equal("Falta el usuario", txtError);
        }

        [Fact]
        public void AS_ApplyUpdates_LuegoAS_GetRecordsDevuelveLasFilas()
        {
            KNmInmui inmui = g_servidor.Conectar();
            object owner = null;
            int errores;

            Assert.Equal(DBNull.Value, inmui.AS_ApplyUpdates("dspRegistros", "fila1", 0, out errores, ref owner));
            inmui.AS_ApplyUpdates("dspRegistros", "fila2", 0, out errores, ref owner);
            object parametros = DBNull.Value;
            int recsOut;
            // -1 asks for every row. The exact list holds only because no other test uses
            // dspRegistros on the shared server.
            object filas = inmui.AS_GetRecords("dspRegistros", -1, out recsOut, 0, null, ref parametros, ref owner);

            Assert.Equal(new object[] { "fila1", "fila2" }, filas);
            Assert.Equal(2, recsOut);
        }

        [Fact]
        public void AS_GetProviderNames_AS_GetParams_AS_Execute()
        {
            KNmInmui inmui = g_servidor.Conectar();
            object owner = null;
            int errores, recsOut;
            inmui.AS_ApplyUpdates("dspParams", "fila", 0, out errores, ref owner);
            object parametros = new object[] { "codigo", 7 };
            inmui.AS_GetRecords("dspParams", 1, out recsOut, 0, "select", ref parametros, ref owner);

            // Contains is used instead of equality because other tests add their own providers to
            // the shared server.
            Assert.Contains("dspParams", ((string)inmui.AS_GetProviderNames()).Split(','));
            Assert.Equal(new object[] { "codigo", 7 }, inmui.AS_GetParams("dspParams", ref owner));
            object ejecutar = "nuevo";
            // AS_Execute overwrites the stored params, so a string now comes back where the array
            // was.
            inmui.AS_Execute("dspParams", "update", ref ejecutar, ref owner);
            Assert.Equal("nuevo", inmui.AS_GetParams("dspParams", ref owner));
        }

        [Fact]
        public void AS_DataRequest_AS_RowRequest_DevuelvenLoEnviado()
        {
            KNmInmui inmui = g_servidor.Conectar();
            object owner = null;

            Assert.Equal(new object[] { "" }, inmui.AS_DataRequest("dspDatos", DBNull.Value));
            Assert.Equal(new object[] { "a", 1 }, inmui.AS_DataRequest("dspDatos", new object[] { "a", 1 }));
            Assert.Equal("fila", inmui.AS_RowRequest("dspDatos", "fila", 0, ref owner));
        }

        [Fact]
        public void Generic_BuscarFechaServidor_GenerarRMT()
        {
            KNmInmui inmui = g_servidor.Conectar();
            object dataOut;

            Assert.Equal(0, inmui.Generic(new object[] { "x", 2 }, out dataOut));
            Assert.Equal(new object[] { "x", 2 }, dataOut);
            // The server runs on this machine, so its clock is checked only to within a minute
            // either way.
            Assert.InRange(inmui.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            Assert.Equal(3, inmui.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveLaRutaDeCadaPrograma()
        {
            KNmInmui inmui = g_servidor.Conectar();
            object dataOut;
            inmui.BuscarPathProgramaArreglo(new object[] { "NmInmui.exe", "NmRep.exe" }, "", "A", "usuario", out dataOut);

            object[] rutas = (object[])dataOut;
            Assert.Equal(2, rutas.Length);
            Assert.Equal("NmRep.exe", Path.GetFileName((string)rutas[1]));
            Assert.Contains("KNmInmuiWCF", (string)rutas[0]);
        }

        [Fact]
        public void EjecutarSQL_ConYSinSentencia()
        {
            KNmInmui inmui = g_servidor.Conectar();
            object dataOut;
            string error;

            Assert.Equal(0, inmui.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "select 1" }, dataOut);
            Assert.Equal(1, inmui.EjecutarSQL(new object[] { "" }, out dataOut, out error));
            Assert.Equal("La sentencia SQL esta vacia", error);
        }

        [Fact]
        public void Movimientos_DevuelvenNumerosSeguidos()
        {
            KNmInmui inmui = g_servidor.Conectar();
            object datos = new object[] { "inmueble" };
            object dataOut;

            // The counter lives in the shared server process and other tests may already have
            // moved it, so only the step of one between the four movement calls is checked.
            int ingreso = (int)inmui.GenerarIngreso(ref datos, out dataOut);
            Assert.Equal(new object[] { "inmueble" }, dataOut);
            Assert.Equal(ingreso + 1, inmui.GenerarRetiro(ref datos, out dataOut));
            Assert.Equal(ingreso + 2, inmui.GenerarCambioUbicacion(ref datos, out dataOut));
            Assert.Equal(ingreso + 3, inmui.GenerarCambioEstado(ref datos, out dataOut));
        }

        [Fact]
        public void ActualizarSalidas_AsignaEmpresa_LleganAlServidor()
        {
            KNmInmui inmui = g_servidor.Conectar();
            inmui.ActualizarSalidas("NmInmui");
            inmui.AsignaEmpresa(new object[] { "empresa9" });

            Assert.True(g_servidor.Escribio("ActualizarSalidas NmInmui"));
            Assert.True(g_servidor.Escribio("AsignaEmpresa empresa9"));
        }

        [Fact]
        public void FalloDelServidor_LlegaComoCOMException()
        {
            KNmInmui inmui = g_servidor.Conectar();
            object parametros = DBNull.Value, owner = null;
            int recsOut;

            COMException ex = Assert.Throws<COMException>(() => inmui.AS_GetRecords("dspInexistente", -1, out recsOut, 0, null, ref parametros, ref owner));
            Assert.Contains("El proveedor dspInexistente no tiene registros", ex.Message);
        }

        [Fact]
        public void SesionCaida_GenericFalla_AS_ApplyUpdatesReconecta()
        {
            // This test uses its own server because killing the shared one would break the other
            // tests.
            Servidor servidor = new Servidor();
            KNmInmui inmui = servidor.Conectar();
            servidor.Dispose();
            // The restart reuses the port, so the client's address still works. The session it
            // held is gone, though, and the new process starts with no rows.
            servidor = new Servidor(servidor.Puerto);
            try
            {
                object dataOut, owner = null, parametros = DBNull.Value;
                int errores, recsOut;
                // The first call after the restart is expected to fail with an inactivity message
                // instead of reconnecting.
                COMException ex = Assert.Throws<COMException>(() => inmui.Generic(new object[] { "x" }, out dataOut));
                Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);

                // Unlike Generic, AS_ApplyUpdates is expected to log in again as "usuario" and
                // then go through. The single row read back shows it reached the new, empty
                // server.
                inmui.AS_ApplyUpdates("dspReconexion", "fila", 0, out errores, ref owner);
                Assert.True(servidor.Escribio("ProgramLogin usuario"));
                Assert.Equal(new object[] { "fila" }, inmui.AS_GetRecords("dspReconexion", -1, out recsOut, 0, null, ref parametros, ref owner));
            }
            finally
            {
                // Disposes the restarted server; the first one was already killed above.
                servidor.Dispose();
            }
        }

        [Fact]
        public void TrasDispose_UnaLlamadaLanzaCOMException()
        {
            KNmInmui inmui = g_servidor.Conectar();
            inmui.Dispose();
            object dataOut;

            // Once disposed, the instance is expected to throw COMException instead of reaching
            // the server.
            Assert.Throws<COMException>(() => inmui.Generic(new object[] { "x" }, out dataOut));
        }
    }
}
