// Does the desktop client's part: it creates KNmRpper, as the client does through COM, and makes each call once.
using System;
using System.Text;
using KNmRpperBD;

namespace Host
{
    static class Program
    {
        /// <summary>
        /// Turns a call result into one line of text: object arrays recurse inside braces, byte
        /// arrays are read as UTF-8 and anything else goes through Convert.ToString, so the login
        /// output { "ADMIN" } prints as {ADMIN}.
        /// </summary>
        static string Texto(object valor)
        {
            var arreglo = valor as object[];
            var bytes = valor as byte[];
            return arreglo != null ? "{" + string.Join(", ", Array.ConvertAll(arreglo, Texto)) + "}"
                : bytes != null ? Encoding.UTF8.GetString(bytes) : Convert.ToString(valor);
        }

        static void Main(string[] args)
        {
            var direccion = args.Length > 0 ? args[0] : "net.tcp://localhost:8090";
            var usuario = args.Length > 1 ? args[1] : "ADMIN";
            var clave = args.Length > 2 ? args[2] : "clave";
            var paquete = Encoding.UTF8.GetBytes("paquete de datos");
            // propietario is the OwnerData value shared by reference across all the AS_ calls.
            object salida, propietario = "", parametros = Encoding.UTF8.GetBytes("parametros");
            string error;
            int cuenta;

            var rpper = new KNmRpper();
            rpper.Set_Appserver(direccion, "KNmRpperWCF");
            Console.WriteLine("ProgramLogin: " + rpper.ProgramLogin(new object[] { usuario, clave }, out salida, out error) + " " + Texto(salida) + " " + error);
            // Saving the packet under Empleados creates that provider, which the later AS_ calls
            // need, since the server faults on an unknown name.
            Console.WriteLine("AS_ApplyUpdates: " + Texto(rpper.AS_ApplyUpdates("Empleados", paquete, 0, out cuenta, ref propietario)) + " errores " + cuenta);
            Console.WriteLine("AS_GetProviderNames: " + Texto(rpper.AS_GetProviderNames()));
            object sinParametros = DBNull.Value;
            Console.WriteLine("AS_GetRecords: " + Texto(rpper.AS_GetRecords("Empleados", -1, out cuenta, 0, null, ref sinParametros, ref propietario)) + " registros " + cuenta);
            Console.WriteLine("AS_RowRequest: " + Texto(rpper.AS_RowRequest("Empleados", paquete, 0, ref propietario)));
            // The server stores parametros for Empleados, and AS_GetParams below returns them.
            rpper.AS_Execute("Empleados", "UPDATE", ref parametros, ref propietario);
            Console.WriteLine("AS_Execute: hecho");
            Console.WriteLine("AS_GetParams: " + Texto(rpper.AS_GetParams("Empleados", ref propietario)));
            Console.WriteLine("AS_DataRequest: " + Texto(rpper.AS_DataRequest("Empleados", new object[] { paquete })));
            // Runs before Generic so the company "01" appears in Generic's output.
            rpper.AsignaEmpresa(new object[] { "01" });
            Console.WriteLine("AsignaEmpresa: hecho");
            Console.WriteLine("Generic: " + rpper.Generic(new object[] { "consulta" }, out salida) + " " + Texto(salida));
            Console.WriteLine("BuscarFechaServidor: " + rpper.BuscarFechaServidor());
            rpper.ActualizarSalidas("NM001");
            Console.WriteLine("ActualizarSalidas: hecho");
            rpper.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "/s", "A", usuario, out salida);
            Console.WriteLine("BuscarPathProgramaArreglo: " + Texto(salida));
            Console.WriteLine("GenerarRMT: " + rpper.GenerarRMT(new object[] { "RMT", 2026 }));
            Console.WriteLine("EjecutarSQL: " + rpper.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error) + " " + Texto(salida));
            rpper.Dispose();
            Console.WriteLine("Dispose: hecho");
        }
    }
}
