// Stand-in for the Kactus application server's KNmInmuiWCF service, run on Mono:
//     mono stubs/KNmInmuiWCF/bin/Debug/net48/KNmInmuiWCF.exe [port]
// It hosts the contract IKactusWcfService at net.tcp://localhost:{port}/KNmInmuiWCF and answers
// from what it is sent; the providers' rows and params are kept in memory while it runs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using KNmInmuiBD.ServiceReference;

namespace KNmInmuiWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class KNmInmuiServicio : IKactusWcfService
    {
        static Dictionary<string, List<object>> g_filas = new Dictionary<string, List<object>>();
        static Dictionary<string, object> g_params = new Dictionary<string, object>();
        static int g_movimiento;

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            lock (g_filas)
            {
                if (!g_filas.ContainsKey(ProviderName))
                {
                    g_filas[ProviderName] = new List<object>();
                }
                g_filas[ProviderName].Add(Delta);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            lock (g_filas)
            {
                if (!g_filas.ContainsKey(ProviderName))
                {
                    throw new FaultException("El proveedor " + ProviderName + " no tiene registros");
                }
                object[] filas = Count == -1 ? g_filas[ProviderName].ToArray() : g_filas[ProviderName].Take(Count).ToArray();
                g_params[ProviderName] = Params;
                RecsOut = filas.Length;
                return filas;
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Data;
        }

        public object AS_GetProviderNames()
        {
            lock (g_filas)
            {
                return string.Join(",", g_filas.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            lock (g_filas)
            {
                object parametros;
                g_params.TryGetValue(ProviderName, out parametros);
                return parametros;
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            lock (g_filas)
            {
                g_params[ProviderName] = Params;
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = "";
            if (string.IsNullOrEmpty(pDataIN?.FirstOrDefault() as string))
            {
                pStError = "Falta el usuario";
                return 1;
            }
            Console.WriteLine("ProgramLogin " + pDataIN[0]);
            pDataOUT = new object[] { pDataIN[0], BuscarFechaServidor() };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = pDataIN;
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Console.WriteLine("ActualizarSalidas " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = pArrPrograma.Select(p => (object)Path.Combine(AppDomain.CurrentDomain.BaseDirectory, (string)p)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Console.WriteLine("AsignaEmpresa " + string.Join(" ", pDataIN));
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = "";
            if (string.IsNullOrEmpty(pDataIN?.FirstOrDefault() as string))
            {
                pStError = "La sentencia SQL esta vacia";
                return 1;
            }
            pDataOUT = pDataIN;
            return 0;
        }

        public object GenerarIngreso(ref object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = pDataIN;
            return Interlocked.Increment(ref g_movimiento);
        }

        public object GenerarRetiro(ref object[] pDataIN, out object[] pDataOUT)
        {
            return GenerarIngreso(ref pDataIN, out pDataOUT);
        }

        public object GenerarCambioUbicacion(ref object[] pDataIN, out object[] pDataOUT)
        {
            return GenerarIngreso(ref pDataIN, out pDataOUT);
        }

        public object GenerarCambioEstado(ref object[] pDataIN, out object[] pDataOUT)
        {
            return GenerarIngreso(ref pDataIN, out pDataOUT);
        }
    }

    // Mono drops the contract's ServiceKnownType(typeof(object[])) for synchronous operations.
    class SerializadorConArreglos : DataContractSerializerOperationBehavior
    {
        public SerializadorConArreglos(OperationDescription operacion) : base(operacion)
        {
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, knownTypes.Concat(new[] { typeof(object[]) }).ToList());
        }
    }

    // Mono's fault replies carry no RelatesTo, so the client would never match them to the request.
    class ManejadorErrores : IServiceBehavior, IErrorHandler
    {
        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            fault = Message.CreateMessage(version, MessageFault.CreateFault(new FaultCode("Receiver"), error.Message), null);
            fault.Headers.RelatesTo = OperationContext.Current.IncomingMessageHeaders.MessageId;
        }

        public bool HandleError(Exception error)
        {
            return true;
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcher dispatcher in serviceHostBase.ChannelDispatchers)
            {
                dispatcher.ErrorHandlers.Add(this);
            }
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }
    }

    static class Programa
    {
        static void Main(string[] args)
        {
            string puerto = args.Length > 0 ? args[0] : "8090";
            ServiceHost host = new ServiceHost(typeof(KNmInmuiServicio));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IKactusWcfService), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + puerto + "/KNmInmuiWCF");
            foreach (OperationDescription operacion in endpoint.Contract.Operations)
            {
                operacion.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operacion.Behaviors.Add(new SerializadorConArreglos(operacion));
            }
            host.Description.Behaviors.Add(new ManejadorErrores());
            host.Open();
            Console.WriteLine("KNmInmuiWCF escuchando en " + endpoint.Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
