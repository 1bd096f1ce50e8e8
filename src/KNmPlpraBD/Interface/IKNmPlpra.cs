/*
 * Defines the COM-visible contract of the proxy class: endpoint setup, login and service
 * operations that take variants and return results through out parameters.
 */
namespace KNmPlpraBD {
    using System;
    using System.Runtime.InteropServices;

	[ComVisible(true)]
	[Guid("E70E7817-81EC-44A6-8857-182F8E182063")]
    public interface IKNmPlpra
    {

        /// <summary>
        /// Saves the server and port and opens the channel; every other member needs this call
        /// first.
        /// </summary>
        void Set_Appserver(string servidor, string puerto);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int Procesar(object pDataIN, out object pDataOUT, out string pStError);
        int Progreso(object pDataIN, out object pDataOUT, out string pStError);

    }
}
