using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using KNmInmuiBD;

namespace KNmInmuiBD.Tests
{
    // Starts the application-server stand-in (stubs/KNmInmuiWCF) with mono on a loopback port.
    public class Servidor : IDisposable
    {
        private Process g_proceso;
        private List<string> g_lineas = new List<string>();
        public int Puerto;

        public Servidor() : this(PuertoLibre())
        {
        }

        internal Servidor(int pPuerto)
        {
            Puerto = pPuerto;
            string exe = Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/KNmInmuiWCF/bin/Debug/net48/KNmInmuiWCF.exe");
            g_proceso = new Process();
            g_proceso.StartInfo = new ProcessStartInfo("mono", "\"" + exe + "\" " + Puerto) { RedirectStandardOutput = true };
            // The handler runs on another thread, so the list is locked here and in Escribio. A
            // null Data marks the end of output and is not stored.
            g_proceso.OutputDataReceived += (sender, e) => { lock (g_lineas) { if (e.Data != null) g_lineas.Add(e.Data); } };
            g_proceso.Start();
            g_proceso.BeginOutputReadLine();
            // Waits for the line the server prints after its host has opened.
            if (!Escribio("escuchando"))
            {
                throw new InvalidOperationException("KNmInmuiWCF no arranco");
            }
        }

        /// <summary>
        /// Asking for port 0 lets the OS pick a free loopback port; the listener is then stopped so
        /// the server can bind that port.
        /// </summary>
        public static int PuertoLibre()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int puerto = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return puerto;
        }

        public bool Escribio(string pStTexto)
        {
            // Matches any line seen so far by substring and polls for up to 20 seconds, returning
            // false if no match appears.
            return SpinWait.SpinUntil(() => { lock (g_lineas) { return g_lineas.Exists(l => l.Contains(pStTexto)); } }, 20000);
        }

        public KNmInmui Conectar()
        {
            KNmInmui inmui = new KNmInmui();
            inmui.Set_Appserver("localhost:" + Puerto, "KNmInmuiWCF");
            object dataOut;
            string txtError;
            if (inmui.ProgramLogin(new object[] { "usuario", "clave" }, out dataOut, out txtError) != 0)
            {
                throw new InvalidOperationException(txtError);
            }
            return inmui;
        }

        public void Dispose()
        {
            g_proceso.Kill();
            g_proceso.WaitForExit();
        }
    }
}
