// Stand-in for the Kactus application server: it serves the project's own contract IKNmRpperWCF over net.tcp,
// with a session per client and its data in memory. It is not the real ERP back end.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmRpperBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    public class ServidorAplicaciones : IKNmRpperWCF
    {
        static readonly ConcurrentDictionary<string, object> Proveedores = new ConcurrentDictionary<string, object>();
        static readonly ConcurrentDictionary<string, object> Parametros = new ConcurrentDictionary<string, object>();

        string usuario;
        object empresa;

        static void Main(string[] args)
        {
            Abrir(args.Length > 0 ? args[0] : "net.tcp://localhost:8090/KNmRpperWCF");
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Abrir(string direccion)
        {
            var host = new ServiceHost(typeof(ServidorAplicaciones));
            host.AddServiceEndpoint(typeof(IKNmRpperWCF), new NetTcpBinding(SecurityMode.None), direccion);
            host.Open();
            Console.WriteLine("Servidor de aplicaciones en " + direccion);
            return host;
        }

        void Llamada(string operacion, object argumento)
        {
            Console.WriteLine(operacion + " " + argumento);
            if (usuario == null)
            {
                throw new FaultException("Sesión no iniciada");
            }
        }

        static string Texto(object[] datos, int indice)
        {
            return datos != null && datos.Length > indice ? datos[indice] as string : null;
        }

        object Proveedor(string operacion, string nombre)
        {
            Llamada(operacion, nombre);
            object datos;
            if (!Proveedores.TryGetValue(nombre, out datos))
            {
                throw new FaultException("Proveedor no encontrado: " + nombre);
            }
            return datos;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Llamada("AS_ApplyUpdates", ProviderName);
            Proveedores[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            var datos = Proveedor("AS_GetRecords", ProviderName);
            RecsOut = 1;
            return datos;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Proveedor("AS_DataRequest", ProviderName);
            return Data[0];
        }

        public object AS_GetProviderNames()
        {
            Llamada("AS_GetProviderNames", "");
            return string.Join(",", Proveedores.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Proveedor("AS_GetParams", ProviderName);
            object parametros;
            Parametros.TryGetValue(ProviderName, out parametros);
            return parametros;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Proveedor("AS_RowRequest", ProviderName);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Proveedor("AS_Execute", ProviderName);
            Parametros[ProviderName] = Params;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            var usuarioIN = Texto(pDataIN, 0);
            var clave = Texto(pDataIN, 1);
            Console.WriteLine("ProgramLogin " + usuarioIN);
            pDataOUT = null;
            if (string.IsNullOrEmpty(usuarioIN) || string.IsNullOrEmpty(clave))
            {
                pStError = "Usuario o clave inválidos";
                return 1;
            }
            usuario = usuarioIN;
            pDataOUT = new object[] { usuario };
            pStError = null;
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Llamada("Generic", pDataIN.Length);
            pDataOUT = new object[] { usuario, empresa }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Llamada("BuscarFechaServidor", "");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Llamada("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Llamada("BuscarPathProgramaArreglo", string.Join(",", pArrPrograma));
            pDataOUT = pArrPrograma.Select(codigo => (object)(codigo + ".exe" + (string.IsNullOrEmpty(pStParams) ? "" : " " + pStParams))).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Llamada("GenerarRMT", pDataIN.Length);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Llamada("AsignaEmpresa", pDataIN[0]);
            empresa = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            var sql = Texto(pDataIN, 0);
            Llamada("EjecutarSQL", sql);
            pDataOUT = null;
            if (string.IsNullOrEmpty(sql))
            {
                pStError = "Sentencia SQL vacía";
                return 1;
            }
            pDataOUT = new object[] { sql };
            pStError = null;
            return 0;
        }
    }
}
