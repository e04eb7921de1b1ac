/*
 * Declares the COM-visible interface for the client class, with a fixed interface GUID. It lists
 * the login, utility and business calls, while the AS_ provider methods that the class also
 * implements are not part of it.
 */
using System;
using System.Runtime.InteropServices;
namespace KNmInmuiBD
{
    [Guid("23A12C8A-E9BD-438C-A6FC-44A12C442F3D")]
    [ComVisible(true)]
    public interface IKNmInmui
    {
        void Set_Appserver(String pStServidor, String pStServicio);
        /// <summary>
        /// Returns 1 when the login fails, with the error text in p_txtError; InicializaServer
        /// checks for exactly this value.
        /// </summary>
        int ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);
        int Generic(object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        object GenerarIngreso(ref object pDataIN, out object pDataOUT);
        object GenerarRetiro(ref object pDataIN, out object pDataOUT);
        object GenerarCambioUbicacion(ref object pDataIN, out object pDataOUT);
        object GenerarCambioEstado(ref object pDataIN, out object pDataOUT);
    }
}
