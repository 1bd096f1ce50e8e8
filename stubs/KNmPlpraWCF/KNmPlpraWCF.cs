// Stand-in for the Kactus application server, which can't be had here: a Mono ServiceHost
// serving the contract IKNmPlpraWCF over net.tcp on localhost. Every operation prints one line
// and answers from what it was given; the MIDAS providers are one table for the whole server.
using System;
using System.Collections.Concurrent;
using System.ServiceModel;
using System.Threading;
using KNmPlpraBD.ServiceReference;

namespace Kactus
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmPlpraWCF : IKNmPlpraWCF
    {
        private static readonly ConcurrentDictionary<string, object> proveedores = new ConcurrentDictionary<string, object>();
        private bool conectado;

        public static void Main(string[] args)
        {
            Iniciar(int.Parse(args[0]));
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Iniciar(int puerto)
        {
            var host = new ServiceHost(typeof(KNmPlpraWCF), new Uri("net.tcp://localhost:" + puerto + "/"));
            host.AddServiceEndpoint(typeof(IKNmPlpraWCF), new NetTcpBinding(SecurityMode.None), typeof(IKNmPlpraWCF).Name);
            host.Open();
            Console.WriteLine("KNmPlpraWCF escuchando en net.tcp://localhost:" + puerto + "/" + typeof(IKNmPlpraWCF).Name);
            return host;
        }

        // Prints the operation's line; refuses it while the session has not logged in.
        private void Atender(string operacion, params object[] argumentos)
        {
            Console.WriteLine(operacion + "(" + string.Join(", ", Array.ConvertAll(argumentos,
                a => a is object[] ? "[" + string.Join(", ", (object[])a) + "]" : Convert.ToString(a))) + ")");
            if (!conectado && operacion != "ProgramLogin")
            {
                throw new FaultException("La sesión no ha iniciado: llame primero a ProgramLogin");
            }
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Atender("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            proveedores[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Atender("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            object datos;
            if (!proveedores.TryGetValue(ProviderName, out datos))
            {
                throw new FaultException("El proveedor " + ProviderName + " no tiene datos");
            }
            RecsOut = 1;
            return datos;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Atender("AS_DataRequest", ProviderName, Data);
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Atender("AS_GetProviderNames");
            return string.Join(",", proveedores.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Atender("AS_GetParams", ProviderName, OwnerData);
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Atender("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Atender("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Atender("ProgramLogin", new object[] { pDataIN });
            pDataOUT = pDataIN;
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
            {
                pStError = "Falta el usuario";
                return 1;
            }
            conectado = true;
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Atender("Generic", new object[] { pDataIN });
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Atender("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Atender("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Atender("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Atender("GenerarRMT", new object[] { pDataIN });
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Atender("AsignaEmpresa", new object[] { pDataIN });
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Atender("EjecutarSQL", new object[] { pDataIN });
            return Eco(pDataIN, out pDataOUT, out pStError);
        }

        public int Procesar(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Atender("Procesar", new object[] { pDataIN });
            return Eco(pDataIN, out pDataOUT, out pStError);
        }

        public int Progreso(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Atender("Progreso", new object[] { pDataIN });
            return Eco(pDataIN, out pDataOUT, out pStError);
        }

        private static int Eco(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }
    }
}
