// Plays the COM client's part: it creates the class that COM would create from the ProgId
// KNmTInteBD.KNmTInte and calls it as the client does. Arguments: host, port, user, password.
using System;
using System.Text;
using KNmTInteBD;
using Midas;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            KNmTInte kntInte = new KNmTInte();
            kntInte.Set_Appserver(args[0], args[1]);

            object loDatos;
            string lsError;
            int lnRetorno = kntInte.ProgramLogin(new object[] { args[2], args[3] }, out loDatos, out lsError);
            Console.WriteLine("ProgramLogin: " + lnRetorno + " " + lsError);

            if (lnRetorno == 0)
            {
                Console.WriteLine("BuscarFechaServidor: " + kntInte.BuscarFechaServidor());

                IAppServer appServer = kntInte;
                object ownerData = null;
                object parametros = DBNull.Value;
                int lnErrores, lnRegistros;
                appServer.AS_ApplyUpdates("Empleados", Encoding.UTF8.GetBytes("Hola desde el cliente"), 0, out lnErrores, ref ownerData);
                byte[] paquete = (byte[])appServer.AS_GetRecords("Empleados", -1, out lnRegistros, 0, "", ref parametros, ref ownerData);
                Console.WriteLine("AS_GetRecords: " + Encoding.UTF8.GetString(paquete));
            }
            kntInte.Dispose();
        }
    }
}
