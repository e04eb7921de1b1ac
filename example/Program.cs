/*
 * Reads KNmInmui calls from standard input and prints what each one returns, after pointing a
 * single KNmInmui instance at the server and service named by the first two arguments. Each line
 * is split into words. The first word picks the call, the rest become its arguments as strings,
 * and the second word is also taken as the provider name. The switch fills fixed values for any
 * arguments a line does not carry, and one shared line prints the result, the out value and any
 * error text. Server faults that arrive as COMException are printed and the loop goes on; the
 * instance is disposed once input ends.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using KNmInmuiBD;

namespace KNmInmuiEjemplo
{
    // Plays the desktop client's part: dotnet run --project example -- SERVER SERVICE,
    // then one KNmInmui call a line on standard input: its name, then its words.
    static class Programa
    {
        /// <summary>
        /// Flattens nested object arrays into one space-separated string by recursing on each
        /// element. A value that is not an array goes through Convert.ToString, so null prints as
        /// an empty string; for example { "a", { "b", 1 } } gives "a b 1".
        /// </summary>
        static string Texto(object pValor)
        {
            object[] arreglo = pValor as object[];
            return arreglo == null ? Convert.ToString(pValor) : string.Join(" ", arreglo.Select(Texto));
        }

        static void Main(string[] args)
        {
            KNmInmui inmui = new KNmInmui();
            inmui.Set_Appserver(args[0], args[1]);
            string linea;
            while ((linea = Console.ReadLine()) != null)
            {
                // Runs of spaces count as one separator, so a blank or all-space line yields no
                // words and is skipped below.
                string[] palabras = linea.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (palabras.Length == 0)
                {
                    continue;
                }
                // For the line "AS_GetRecords dspX a b", datos is { "dspX", "a", "b" }, valores is
                // { "a", "b" } and proveedor is "dspX". A one-word line leaves both arrays and
                // proveedor empty.
                object[] datos = palabras.Skip(1).ToArray<object>();
                object[] valores = palabras.Skip(2).ToArray<object>();
                string proveedor = palabras.Length > 1 ? palabras[1] : "";
                // parametros and referencia start out holding valores and datos because the calls
                // that take them by ref need variables; owner stays null for every call.
                object resultado = null, salida = null, owner = null, parametros = valores, referencia = datos;
                string error = null;
                int numero;
                try
                {
                    switch (palabras[0])
                    {
                        case "ProgramLogin":
                            resultado = inmui.ProgramLogin(datos, out salida, out error);
                            break;
                        case "AS_ApplyUpdates":
                            // The provider's remaining words go as the delta with 0 as MaxErrors,
                            // and the error count is shown as the out value.
                            resultado = inmui.AS_ApplyUpdates(proveedor, valores, 0, out numero, ref owner);
                            salida = numero;
                            break;
                        case "AS_GetRecords":
                            resultado = inmui.AS_GetRecords(proveedor, -1, out numero, 0, "", ref parametros, ref owner);
                            salida = numero;
                            break;
                        case "AS_DataRequest":
                            resultado = inmui.AS_DataRequest(proveedor, valores);
                            break;
                        case "AS_GetProviderNames":
                            resultado = inmui.AS_GetProviderNames();
                            break;
                        case "AS_GetParams":
                            resultado = inmui.AS_GetParams(proveedor, ref owner);
                            break;
                        case "AS_RowRequest":
                            resultado = inmui.AS_RowRequest(proveedor, valores, 0, ref owner);
                            break;
                        case "AS_Execute":
                            // Here the third word is the command text and only the words after it
                            // are the params, so "AS_Execute dspX update v" sends "update" with {
                            // "v" }.
                            parametros = palabras.Skip(3).ToArray<object>();
                            inmui.AS_Execute(proveedor, palabras[2], ref parametros, ref owner);
                            break;
                        case "Generic":
                            resultado = inmui.Generic(datos, out salida);
                            break;
                        case "BuscarFechaServidor":
                            resultado = inmui.BuscarFechaServidor();
                            break;
                        case "ActualizarSalidas":
                            inmui.ActualizarSalidas(proveedor);
                            break;
                        case "BuscarPathProgramaArreglo":
                            // The second and third words are the user type and user code, the
                            // programs start at the fourth word, and the params string is empty.
                            inmui.BuscarPathProgramaArreglo(palabras.Skip(3).ToArray<object>(), "", palabras[1], palabras[2], out salida);
                            break;
                        case "GenerarRMT":
                            resultado = inmui.GenerarRMT(datos);
                            break;
                        case "AsignaEmpresa":
                            inmui.AsignaEmpresa(datos);
                            break;
                        case "EjecutarSQL":
                            resultado = inmui.EjecutarSQL(datos, out salida, out error);
                            break;
                        case "GenerarIngreso":
                            resultado = inmui.GenerarIngreso(ref referencia, out salida);
                            break;
                        case "GenerarRetiro":
                            resultado = inmui.GenerarRetiro(ref referencia, out salida);
                            break;
                        case "GenerarCambioUbicacion":
                            resultado = inmui.GenerarCambioUbicacion(ref referencia, out salida);
                            break;
                        case "GenerarCambioEstado":
                            resultado = inmui.GenerarCambioEstado(ref referencia, out salida);
                            break;
                        default:
                            Console.WriteLine(palabras[0] + ": no es una llamada de KNmInmui");
                            // Unknown names print a notice and skip the shared result line.
                            continue;
                    }
                    // The error part is appended only when it is non-empty; a call returning 1
                    // with no out value and error text E prints "Name: 1 |  | E".
                    Console.WriteLine(palabras[0] + ": " + Texto(resultado) + " | " + Texto(salida) + (string.IsNullOrEmpty(error) ? "" : " | " + error));
                }
                catch (COMException ex)
                {
                    // Only COMException is caught here, which is how the tests expect KNmInmui to
                    // report server faults; any other exception ends the program.
                    Console.WriteLine(palabras[0] + ": " + ex.Message);
                }
            }
            // Reached when ReadLine returns null at the end of standard input.
            inmui.Dispose();
        }
    }
}
