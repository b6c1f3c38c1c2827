/*
 * Drives KNmTInte against the in-process Servidor the way the COM client would, checking both the
 * answers and what the server printed. xUnit builds a fresh instance for each test, so the field
 * initializer opens the host on port 8524 and Dispose closes it again. Tests of one class run one
 * after another, so the fixed port is never held by two hosts at once. Conectar points the client
 * at that port and logs in before any other call. Tests that read the server's output swap
 * Console.Out, which works because the server runs in this process.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using System.Threading;
using KNmTInteBD;
using KNmTInteWCF;
using Midas;
using Xunit;

namespace KNmTInteBD.Tests
{
    // Every test goes through KNmTInte as the COM client does, to the stand-in server on one port.
    public class KNmTInteTests : IDisposable
    {
        private const int Puerto = 8524;
        private ServiceHost host = Servidor.Abrir(Puerto);

        public void Dispose()
        {
            host.Close();
        }

        /// <summary>
        /// Set_Appserver comes before ProgramLogin. The server echoes pDataIN into loDatos and
        /// fails only on an empty user, so "ana" gives 0 and "" gives 1 with "Usuario requerido".
        /// </summary>
        private static KNmTInte Conectar(string usuario, out int lnRetorno, out object loDatos, out string lsError)
        {
            KNmTInte kntInte = new KNmTInte();
            kntInte.Set_Appserver("localhost", Puerto.ToString());
            lnRetorno = kntInte.ProgramLogin(new object[] { usuario, "secreto" }, out loDatos, out lsError);
            return kntInte;
        }

        private static KNmTInte Conectar()
        {
            int lnRetorno;
            object loDatos;
            string lsError;
            return Conectar("ana", out lnRetorno, out loDatos, out lsError);
        }

        /// <summary>
        /// For a known provider the server answers RecsOut = 1. The test expects DBNull.Value
        /// params to come back as "", and a null CommandText is accepted.
        /// </summary>
        private static object ObtenerRegistros(IAppServer appServer, string proveedor)
        {
            int lnRegistros;
            object parametros = DBNull.Value, ownerData = null;
            object paquete = appServer.AS_GetRecords(proveedor, -1, out lnRegistros, 0, null, ref parametros, ref ownerData);
            Assert.Equal(1, lnRegistros);
            Assert.Equal("", parametros);
            return paquete;
        }

        /// <summary>
        /// Closing and reopening the host on the same port breaks the client's open channel.
        /// Servidor.Paquetes is static, so the stored packets survive the restart.
        /// </summary>
        private void Reiniciar()
        {
            host.Close();
            host = Servidor.Abrir(Puerto);
        }

        [Fact]
        public void ProgramLogin_DevuelveElUsuarioOElErrorDelServidor()
        {
            int lnRetorno;
            object loDatos;
            string lsError;
            using (Conectar("ana", out lnRetorno, out loDatos, out lsError))
            {
                Assert.Equal(0, lnRetorno);
                Assert.Equal("ana", ((object[])loDatos)[0]);
            }
            using (Conectar("", out lnRetorno, out loDatos, out lsError))
            {
                Assert.Equal(1, lnRetorno);
                Assert.Equal("Usuario requerido", lsError);
            }
        }

        [Fact]
        public void IAppServer_PasaCadaLlamadaAlServidor()
        {
            using (KNmTInte kntInte = Conectar())
            {
                IAppServer appServer = kntInte;
                byte[] delta = Encoding.UTF8.GetBytes("paquete");
                int lnErrores;
                object ownerData = "dueño", parametros = "p";

                // The server returns null here, and the client is expected to hand DBNull.Value
                // back to the COM side.
                Assert.Equal(DBNull.Value, appServer.AS_ApplyUpdates("Empleados", delta, 0, out lnErrores, ref ownerData));
                Assert.Equal(0, lnErrores);
                Assert.Equal(delta, ObtenerRegistros(appServer, "Empleados"));
                Assert.Contains("Empleados", (string)appServer.AS_GetProviderNames());
                // The server returns Data[0]. The result "" means DBNull.Value arrived as a
                // one-element array holding "", as the Generic test also shows.
                Assert.Equal("", appServer.AS_DataRequest("Empleados", DBNull.Value));
                Assert.Equal("dueño", appServer.AS_GetParams("Empleados", ref ownerData));
                Assert.Equal("fila", appServer.AS_RowRequest("Empleados", "fila", 1, ref ownerData));

                // AS_Execute returns nothing, so the server's printed line is the only check that
                // all four arguments arrived.
                StringWriter salida = new StringWriter();
                Console.SetOut(salida);
                appServer.AS_Execute("Empleados", "UPDATE", ref parametros, ref ownerData);
                Assert.Contains("AS_Execute(Empleados, UPDATE, p, dueño)", salida.ToString());
            }
        }

        [Fact]
        public void Generic_DevuelveElArregloYSuLongitud()
        {
            using (KNmTInte kntInte = Conectar())
            {
                object loSalida;
                // The server returns the array's length, so {"a","b"} gives 2. DBNull.Value
                // arrives as {""}, which gives 1.
                Assert.Equal(2, kntInte.Generic(new object[] { "a", "b" }, out loSalida));
                Assert.Equal(new object[] { "a", "b" }, loSalida);
                Assert.Equal(1, kntInte.Generic(DBNull.Value, out loSalida));
                Assert.Equal(new object[] { "" }, loSalida);
            }
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveLaFechaActual()
        {
            using (KNmTInte kntInte = Conectar())
                Assert.InRange(kntInte.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void Programas_LlegaCadaArgumentoAlServidor()
        {
            using (KNmTInte kntInte = Conectar())
            {
                object loSalida;
                string lsError;
                kntInte.BuscarPathProgramaArreglo(new object[] { "NMPROG" }, "", "U", "ana", out loSalida);
                Assert.Equal(new object[] { "NMPROG" }, loSalida);
                Assert.Equal(3, kntInte.GenerarRMT(new object[] { 1, 2, 3 }));
                Assert.Equal(0, kntInte.EjecutarSQL(new object[] { "SELECT 1" }, out loSalida, out lsError));
                Assert.Equal(new object[] { "SELECT 1" }, loSalida);

                StringWriter salida = new StringWriter();
                Console.SetOut(salida);
                kntInte.ActualizarSalidas("NMPROG");
                kntInte.AsignaEmpresa(new object[] { "EMP01" });
                Assert.Contains("ActualizarSalidas(NMPROG)", salida.ToString());
                Assert.Contains("AsignaEmpresa(EMP01)", salida.ToString());
            }
        }

        [Fact]
        public void CanalRoto_ConectaDeNuevoIngresaYRepiteLaLlamada()
        {
            using (KNmTInte kntInte = Conectar())
            {
                object ownerData = null;
                int lnErrores;
                // Stores {7} under "Cargos" before the restart, so the read after it can only
                // succeed if the client reconnects.
                kntInte.AS_ApplyUpdates("Cargos", new byte[] { 7 }, 0, out lnErrores, ref ownerData);

                Reiniciar();
                Assert.Equal(new byte[] { 7 }, ObtenerRegistros(kntInte, "Cargos"));
            }

            int lnRetorno;
            object loDatos;
            string lsTexto;
            // Login with an empty user fails, so the new login after the restart fails too, and
            // its error text becomes the exception message.
            using (KNmTInte kntInte = Conectar("", out lnRetorno, out loDatos, out lsTexto))
            {
                Reiniciar();
                COMException ex = Assert.Throws<COMException>(() => ObtenerRegistros(kntInte, "Cargos"));
                Assert.Equal("Usuario requerido", ex.Message);
            }
        }

        // Holds the server for a while in each call it prints, after it has got the call.
        private class SalidaLenta : StringWriter
        {
            /// <summary>
            /// Imprimir writes through Console.WriteLine(string), so each logged call holds the
            /// server thread for 1.5 s. That is past the 1 s timeout set by AcortarTiempo.
            /// </summary>
            public override void WriteLine(string value)
            {
                base.WriteLine(value);
                Thread.Sleep(1500);
            }
        }

        /// <summary>
        /// Reaches the private channel field com by reflection and cuts its OperationTimeout to 1
        /// s, so a call times out while the server sleeps in SalidaLenta.
        /// </summary>
        private static void AcortarTiempo(KNmTInte kntInte)
        {
            object canal = typeof(KNmTInte).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(kntInte);
            ((IContextChannel)canal).OperationTimeout = TimeSpan.FromSeconds(1);
        }

        [Fact]
        public void TiempoAgotado_NoRepiteLaActualizacionQueElServidorYaRecibio()
        {
            using (KNmTInte kntInte = Conectar())
            {
                object ownerData = null, loSalida;
                string lsError;
                int lnErrores;
                SalidaLenta salida = new SalidaLenta();
                Console.SetOut(salida);

                AcortarTiempo(kntInte);
                Assert.Throws<COMException>(() => kntInte.AS_ApplyUpdates("Puestos", new byte[] { 1 }, 0, out lnErrores, ref ownerData));
                // Set again before the second call, so the shorter timeout holds for whatever
                // channel the field holds by then.
                AcortarTiempo(kntInte);
                Assert.Throws<COMException>(() => kntInte.EjecutarSQL(new object[] { "DELETE" }, out loSalida, out lsError));
                // A later call still succeeds with 0, so the client remains usable after a
                // timeout.
                Assert.Equal(0, kntInte.EjecutarSQL(new object[] { "SELECT 1" }, out loSalida, out lsError));
                string[] lineas = salida.ToString().Split('\n');
                // Exactly one line each: the server got both calls, and the client did not send
                // them again after the timeout.
                Assert.Single(lineas, linea => linea.StartsWith("AS_ApplyUpdates(Puestos"));
                Assert.Single(lineas, linea => linea.StartsWith("EjecutarSQL(DELETE)"));
            }
        }

        [Fact]
        public void FallaDelServidor_LlegaComoCOMException()
        {
            using (KNmTInte kntInte = Conectar())
                Assert.Contains("Proveedor no encontrado: Nadie", Assert.Throws<COMException>(() => ObtenerRegistros(kntInte, "Nadie")).Message);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            KNmTInte kntInte = Conectar();
            kntInte.Dispose();
            // After Dispose the channel is closed, so a later call fails as a COMException instead
            // of reconnecting.
            Assert.Throws<COMException>(() => kntInte.BuscarFechaServidor());
        }
    }
}
