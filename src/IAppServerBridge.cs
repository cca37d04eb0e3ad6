/*
 * COM-visible contract with a fixed interface GUID. It lists the calls a COM client makes beyond
 * the IAppServer provider methods: choosing the server endpoint, logging in, and the other
 * operations the implementing class forwards.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmSubccBD
{
    [ComVisible(true)]
    [Guid("95807B55-44B7-449E-B535-BF65DB5C7B76")]
	public interface IAppServerBridge
	{
        /// <summary>
        /// In KNmSubcc this creates the service channel, so it must come before every other call.
        /// </summary>
        void Set_Appserver(string address, string serviceName);
		int ProgramLogin( object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
	}
}
