using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServer;
using KNmRpperBD;
using Xunit;

namespace KNmRpperBD.Tests
{
    // Each test goes through KNmRpper as the desktop client does, against the stand-in server hosted here.
    public class KNmRpperTests : IDisposable
    {
        const string Direccion = "net.tcp://localhost:8191";
        ServiceHost host = ServidorAplicaciones.Abrir(Direccion + "/KNmRpperWCF");
        readonly KNmRpper rpper = Conectar();
        object propietario = "";

        public void Dispose()
        {
            host.Abort();
        }

        static KNmRpper Conectar()
        {
            var rpper = new KNmRpper();
            rpper.Set_Appserver(Direccion, "KNmRpperWCF");
            object salida;
            string error;
            // A failed login fails the test during construction, before its body runs.
            Assert.Equal(0, rpper.ProgramLogin(new object[] { "ADMIN", "clave" }, out salida, out error));
            // The server echoes the user name as the only output element.
            Assert.Equal(new object[] { "ADMIN" }, salida);
            return rpper;
        }

        /// <summary>
        /// Stores datos under proveedor through AS_ApplyUpdates, which is how tests create a
        /// provider before calls that fault on unknown names.
        /// </summary>
        object Guardar(string proveedor, object datos)
        {
            int errores;
            return rpper.AS_ApplyUpdates(proveedor, datos, 0, out errores, ref propietario);
        }

        /// <summary>
        /// Takes the client as an argument so the restart test can read through a second
        /// connection.
        /// </summary>
        object Registros(KNmRpper cliente, string proveedor)
        {
            object parametros = DBNull.Value;
            int registros;
            var datos = cliente.AS_GetRecords(proveedor, -1, out registros, 0, null, ref parametros, ref propietario);
            // Params goes in as DBNull.Value and must come back as an empty string; the server
            // leaves it untouched, so the change happens on the client side.
            Assert.Equal("", parametros);
            // The server always reports 1 record, whatever it holds.
            Assert.Equal(1, registros);
            return datos;
        }

        [Fact]
        public void ProgramLoginRechazaUsuarioVacio()
        {
            var cliente = new KNmRpper();
            cliente.Set_Appserver(Direccion, "KNmRpperWCF");
            object salida;
            string error;
            Assert.Equal(1, cliente.ProgramLogin(new object[] { "", "" }, out salida, out error));
            Assert.Equal("Usuario o clave inválidos", error);
        }

        [Fact]
        public void ApplyUpdatesDevuelveDBNullYGetProviderNamesLoLista()
        {
            // The server returns null from AS_ApplyUpdates, and the client must hand back
            // DBNull.Value instead.
            Assert.Equal(DBNull.Value, Guardar("Nomina", new byte[] { 1 }));
            // Checks membership rather than equality, because names saved by earlier tests stay in
            // the static dictionary.
            Assert.Contains("Nomina", ((string)rpper.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void GetRecordsDevuelveLosDatosGuardados()
        {
            Guardar("Empleados", new byte[] { 1, 2 });
            Assert.Equal(new byte[] { 1, 2 }, Registros(rpper, "Empleados"));
        }

        [Fact]
        public void RowRequestDevuelveLaFila()
        {
            Guardar("Empleados", new byte[] { 1 });
            // The server echoes Row unchanged; the save is needed only so the provider exists.
            Assert.Equal(new byte[] { 7 }, rpper.AS_RowRequest("Empleados", new byte[] { 7 }, 0, ref propietario));
        }

        [Fact]
        public void ExecuteGuardaLosParametrosQueGetParamsDevuelve()
        {
            Guardar("Cargos", new byte[] { 1 });
            object parametros = "ID=5";
            rpper.AS_Execute("Cargos", "DELETE", ref parametros, ref propietario);
            Assert.Equal("ID=5", rpper.AS_GetParams("Cargos", ref propietario));
        }

        [Fact]
        public void DataRequestConArregloYConDBNull()
        {
            Guardar("Empleados", new byte[] { 1 });
            Assert.Equal("dato", rpper.AS_DataRequest("Empleados", new object[] { "dato" }));
            // The server returns Data[0], so an empty string here means the client sent
            // DBNull.Value as a one-element array holding "".
            Assert.Equal("", rpper.AS_DataRequest("Empleados", DBNull.Value));
        }

        [Fact]
        public void GenericYAsignaEmpresa()
        {
            object salida;
            // DBNull.Value reaches the server as one empty-string element, so the count is 1 and
            // the output is user, company (still null) and that element.
            Assert.Equal(1, rpper.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "ADMIN", null, "" }, salida);
            rpper.AsignaEmpresa(new object[] { "01" });
            Assert.Equal(2, rpper.Generic(new object[] { "a", 3 }, out salida));
            // After AsignaEmpresa the session's company is "01", placed between the user and the
            // two input elements.
            Assert.Equal(new object[] { "ADMIN", "01", "a", 3 }, salida);
        }

        [Fact]
        public void BuscarFechaServidorDevuelveLaFechaDelServidor()
        {
            // Server and test run on the same machine, so a one-minute window either side is
            // enough.
            Assert.InRange(rpper.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidasTerminaSinError()
        {
            // Passes as long as the call throws nothing.
            rpper.ActualizarSalidas("NM001");
        }

        [Fact]
        public void BuscarPathProgramaArregloDevuelveUnaRutaPorPrograma()
        {
            object salida;
            rpper.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "/s", "A", "ADMIN", out salida);
            // The server appends ".exe" and, when the parameter string is not empty, a space and
            // that string to each program code.
            Assert.Equal(new object[] { "NM001.exe /s", "NM002.exe /s" }, salida);
        }

        [Fact]
        public void GenerarRMTDevuelveLaRespuestaDelServidor()
        {
            // The server answers with the number of input elements, here 2.
            Assert.Equal(2, rpper.GenerarRMT(new object[] { "RMT", 2026 }));
        }

        [Fact]
        public void EjecutarSQLYRechazoDeSentenciaVacia()
        {
            object salida;
            string error;
            Assert.Equal(0, rpper.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal(new object[] { "SELECT 1" }, salida);
            // An empty statement gives 1 and the server's error text.
            Assert.Equal(1, rpper.EjecutarSQL(new object[] { "" }, out salida, out error));
            Assert.Equal("Sentencia SQL vacía", error);
        }

        [Fact]
        public void DisposeCierraElCanal()
        {
            rpper.Dispose();
            object salida;
            // After Dispose, a call must surface as a COMException.
            Assert.Throws<COMException>(() => rpper.Generic(new object[] { "a" }, out salida));
        }

        [Fact]
        public void FallaDelServidorLlegaComoCOMException()
        {
            var e = Assert.Throws<COMException>(() => rpper.AS_GetParams("NoExiste", ref propietario));
            // The server's fault text must be carried into the COMException message.
            Assert.Contains("Proveedor no encontrado: NoExiste", e.Message);
        }

        [Fact]
        public void ConexionPerdidaReintentaONotifica()
        {
            Guardar("Empleados", new byte[] { 4 });
            // Two more clients log in before the restart, each in its own session.
            KNmRpper registros = Conectar(), sql = Conectar();
            host.Abort();
            // Same address, new host: the static provider data survives, but every session and its
            // logged-in user are gone.
            host = ServidorAplicaciones.Abrir(Direccion + "/KNmRpperWCF");

            object salida;
            var e = Assert.Throws<COMException>(() => rpper.Generic(new object[] { "a" }, out salida));
            // The original client's first call after the restart must fail with this message
            // rather than succeed.
            Assert.Contains("El tiempo de inactividad ha sido superado", e.Message);
            object parametros = "";
            // Its next call, AS_Execute, must fail as well.
            Assert.Throws<COMException>(() => rpper.AS_Execute("Empleados", "", ref parametros, ref propietario));

            // The second client's first call after the restart must succeed and return the bytes
            // saved before it.
            Assert.Equal(new byte[] { 4 }, Registros(registros, "Empleados"));
            registros.Generic(new object[0], out salida);
            // Generic returning ADMIN shows that the reconnected session is logged in again under
            // the same user.
            Assert.Equal("ADMIN", ((object[])salida)[0]);
            string error;
            // The third client's EjecutarSQL also succeeds on its first call after the restart.
            Assert.Equal(0, sql.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
        }
    }
}
