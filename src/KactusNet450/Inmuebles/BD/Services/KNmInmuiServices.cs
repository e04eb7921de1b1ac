namespace KNmInmuiBD.ServiceReference {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmInmuiWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKactusWcfService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInmuiWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmInmuiWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInmuiWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmInmuiWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInmuiWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmInmuiWCF/AS_DataRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInmuiWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmInmuiWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInmuiWCF/AS_GetParams", ReplyAction="http://kactus/IKNmInmuiWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInmuiWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmInmuiWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInmuiWCF/AS_Execute", ReplyAction="http://kactus/IKNmInmuiWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInmuiWCF/ProgramLogin", ReplyAction="http://kactus/IKNmInmuiWCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInmuiWCF/Generic", ReplyAction="http://kactus/IKNmInmuiWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInmuiWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmInmuiWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInmuiWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmInmuiWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInmuiWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmInmuiWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInmuiWCF/GenerarRMT", ReplyAction="http://kactus/IKNmInmuiWCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInmuiWCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmInmuiWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInmuiWCF/EjecutarSQL", ReplyAction="http://kactus/IKNmInmuiWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInmuiWCF/GenerarIngreso", ReplyAction="http://kactus/IKNmInmuiWCF/GenerarIngresoResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object GenerarIngreso(ref object[] pDataIN, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInmuiWCF/GenerarRetiro", ReplyAction="http://kactus/IKNmInmuiWCF/GenerarRetiroResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object GenerarRetiro(ref object[] pDataIN, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInmuiWCF/GenerarCambioUbicacion", ReplyAction="http://kactus/IKNmInmuiWCF/GenerarCambioUbicacionResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object GenerarCambioUbicacion(ref object[] pDataIN, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmInmuiWCF/GenerarCambioEstado", ReplyAction="http://kactus/IKNmInmuiWCF/GenerarCambioEstadoResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object GenerarCambioEstado(ref object[] pDataIN, out object[] pDataOUT);
    }
}
