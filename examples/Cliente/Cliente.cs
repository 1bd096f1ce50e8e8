// Does the Delphi client's part: Cliente HOST PORT USER [ITEM...]
using System;
using System.Linq;
using KNmPlpraBD;

namespace Cliente
{
    public static class Programa
    {
        public static void Main(string[] args)
        {
            var servidor = new KNmPlpra();
            // args[0] is the host, args[1] the port and args[2] the user; with fewer than three
            // arguments Main throws IndexOutOfRangeException before printing anything.
            servidor.Set_Appserver(args[0], args[1]);
            object datos;
            string error;
            int resultado = servidor.ProgramLogin(new object[] { args[2] }, out datos, out error);
            Console.WriteLine("ProgramLogin: " + resultado + " '" + error + "'");
            if (resultado == 0)
            {
                Console.WriteLine("BuscarFechaServidor: " + servidor.BuscarFechaServidor());
                // Later arguments go to Generic: for "Cliente h 9000 ADMIN a b" the items [a, b]
                // are sent, and KNmPlpraWCF answers 2 with the same items.
                object[] items = args.Skip(3).ToArray<object>();
                int cuenta = servidor.Generic(items, out datos);
                Console.WriteLine("Generic: " + cuenta + " [" + string.Join(", ", (object[])datos) + "]");
            }
            servidor.Dispose();
        }
    }
}
