/*
 * Runs the KNmPlpra client against KNmPlpraWCF, hosted in this process over net.tcp on loopback.
 * Most tests log in to one shared server through Conectar and check that each call returns what
 * the server echoes. Server faults are expected to reach the caller as COMException carrying the
 * server's text. One test restarts a server of its own to see which calls survive a lost session.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Kactus;
using KNmPlpraBD;
using Xunit;

namespace KNmPlpraBD.Tests
{
    // One class, so that the tests run one at a time (one of them redirects Console.Out).
    public class KNmPlpraTests
    {
        private static readonly int Puerto = PuertoLibre();
        /// <summary>
        /// Static initializers run in textual order, so Puerto is already set here. The field is
        /// never read; its initializer just opens the shared server.
        /// </summary>
        private static readonly ServiceHost Servidor = KNmPlpraWCF.Iniciar(Puerto);

        private static int PuertoLibre()
        {
            // Port 0 lets the OS pick a free loopback port, which is released at once so the
            // server can bind it.
            var escucha = new TcpListener(IPAddress.Loopback, 0);
            escucha.Start();
            int puerto = ((IPEndPoint)escucha.LocalEndpoint).Port;
            escucha.Stop();
            return puerto;
        }

        /// <summary>
        /// Asserts login code 0 so that later calls pass the server's session check; the port
        /// parameter lets the restart test use its own server.
        /// </summary>
        private static KNmPlpra Conectar(int puerto)
        {
            var cliente = new KNmPlpra();
            cliente.Set_Appserver("localhost", puerto.ToString());
            object datos;
            string error;
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "ADMIN" }, out datos, out error));
            return cliente;
        }

        [Fact]
        public void ProgramLogin_devuelve_los_datos_o_el_error_del_servidor()
        {
            var cliente = new KNmPlpra();
            cliente.Set_Appserver("localhost", Puerto.ToString());
            object datos;
            string error;
            // An empty user gives code 1 and the server's message; the same client can then log
            // in, and it gets its login data back as datos.
            Assert.Equal(1, cliente.ProgramLogin(new object[] { "" }, out datos, out error));
            Assert.Equal("Falta el usuario", error);
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "ADMIN", "clave" }, out datos, out error));
            Assert.Equal(new object[] { "ADMIN", "clave" }, (object[])datos);
            Assert.Equal("", error);
        }

        [Fact]
        public void Una_llamada_sin_login_da_COMException_con_el_texto_del_servidor()
        {
            var cliente = new KNmPlpra();
            cliente.Set_Appserver("localhost", Puerto.ToString());
            object datos;
            // Without ProgramLogin the server's session check faults, which is expected here as a
            // COMException with the fault text.
            var error = Assert.Throws<COMException>(() => cliente.Generic(new object[] { "a" }, out datos));
            Assert.Contains("La sesión no ha iniciado", error.Message);
        }

        [Fact]
        public void Las_operaciones_devuelven_lo_que_el_servidor_responde()
        {
            var cliente = Conectar(Puerto);
            var items = new object[] { "a", "b" };
            object datos;
            string error;
            // Each of these answers with the item count, here 2, and hands the same items back.
            Assert.Equal(2, cliente.Generic(items, out datos));
            Assert.Equal(items, (object[])datos);
            Assert.Equal(2, cliente.EjecutarSQL(items, out datos, out error));
            Assert.Equal(items, (object[])datos);
            Assert.Equal(2, cliente.Procesar(items, out datos, out error));
            Assert.Equal(items, (object[])datos);
            Assert.Equal(2, cliente.Progreso(items, out datos, out error));
            Assert.Equal(items, (object[])datos);
            Assert.Equal("", error);
            Assert.Equal(2, cliente.GenerarRMT(items));
            cliente.BuscarPathProgramaArreglo(new object[] { "KNmPlpra" }, "", "A", "ADMIN", out datos);
            Assert.Equal(new object[] { "KNmPlpra" }, (object[])datos);
            // The server sends its own DateTime.Now, so only a window of one minute either side is
            // checked.
            Assert.InRange(cliente.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_y_AsignaEmpresa_llegan_al_servidor()
        {
            var cliente = Conectar(Puerto);
            var salida = Console.Out;
            var lineas = new StringWriter();
            // The server prints each call there, with an object[] shown as its items in brackets,
            // so { "420" } appears as AsignaEmpresa([420]).
            Console.SetOut(lineas);
            try
            {
                cliente.ActualizarSalidas("NM001");
                cliente.AsignaEmpresa(new object[] { "420" });
            }
            finally { Console.SetOut(salida); }
            Assert.Contains("ActualizarSalidas(NM001)", lineas.ToString());
            Assert.Contains("AsignaEmpresa([420])", lineas.ToString());
        }

        [Fact]
        public void Los_proveedores_MIDAS_guardan_y_devuelven_paquetes()
        {
            var cliente = Conectar(Puerto);
            var paquete = new byte[] { 1, 2, 3 };
            object dueno = "dueño";
            object parametros = DBNull.Value;
            int errores, registros;
            // The server returns null and stores the packet under dspNomina; the client is
            // expected to give DBNull.Value, and AS_GetRecords then returns the packet with one
            // record.
            Assert.Equal(DBNull.Value, cliente.AS_ApplyUpdates("dspNomina", paquete, -1, out errores, ref dueno));
            Assert.Equal(0, errores);
            Assert.Equal(paquete, cliente.AS_GetRecords("dspNomina", -1, out registros, 0, null, ref parametros, ref dueno));
            Assert.Equal(1, registros);
            Assert.Contains("dspNomina", (string)cliente.AS_GetProviderNames());
            // An unknown provider makes the server fault with a message naming it.
            var falta = Assert.Throws<COMException>(() => cliente.AS_GetRecords("dspNunca", -1, out registros, 0, "", ref parametros, ref dueno));
            Assert.Contains("dspNunca", falta.Message);
            // These echo the owner data and the row; AS_DataRequest joins [a, b] as "a,b".
            Assert.Equal("dueño", cliente.AS_GetParams("dspNomina", ref dueno));
            Assert.Equal("fila", cliente.AS_RowRequest("dspNomina", "fila", 0, ref dueno));
            Assert.Equal("a,b", cliente.AS_DataRequest("dspNomina", new object[] { "a", "b" }));
            cliente.AS_Execute("dspNomina", "DELETE", ref parametros, ref dueno);
        }

        [Fact]
        public void Tras_perder_la_sesion_solo_algunas_llamadas_reconectan()
        {
            // A separate server on a fresh port, so closing it leaves the shared one alone.
            int puerto = PuertoLibre();
            var servidor = KNmPlpraWCF.Iniciar(puerto);
            var reconecta = Conectar(puerto);
            var otro = Conectar(puerto);
            var tercero = Conectar(puerto);
            // Reopening on the same port drops all three sessions, and the new server has seen no
            // login.
            servidor.Close();
            servidor = KNmPlpraWCF.Iniciar(puerto);
            try
            {
                object datos;
                string error;
                // EjecutarSQL is expected to reconnect by itself and get the new server's answer:
                // one item gives 1.
                Assert.Equal(1, reconecta.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
                Assert.Equal(new object[] { "SELECT 1" }, (object[])datos);
                // Generic is expected to fail instead, with a COMException ending in the
                // inactivity message.
                var perdida = Assert.Throws<COMException>(() => otro.Generic(new object[] { "a" }, out datos));
                Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", perdida.Message);
                // ProgramLogin is expected to report the lost session as code 1 with a non-empty
                // error, not to throw.
                Assert.Equal(1, tercero.ProgramLogin(new object[] { "ADMIN" }, out datos, out error));
                Assert.NotEmpty(error);
            }
            finally { servidor.Close(); }
        }

        [Fact]
        public void Dispose_cierra_el_canal()
        {
            var cliente = Conectar(Puerto);
            cliente.Dispose();
            object datos;
            // The closed channel's failure is also expected as a COMException, whose message names
            // ObjectDisposedException.
            var error = Assert.Throws<COMException>(() => cliente.Generic(new object[] { "a" }, out datos));
            Assert.Contains("ObjectDisposedException", error.Message);
        }
    }
}
