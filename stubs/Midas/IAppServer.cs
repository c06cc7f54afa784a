// Stand-in for the COM type library of MIDAS (Delphi's DataSnap): only the interface IAppServer,
// with the members that KNmMovde implements from it, as KNmMovde declares them.
using System;

namespace Midas
{
    public interface IAppServer
    {
        object AS_ApplyUpdates(String ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData);

        object AS_GetRecords(String ProviderName, int Count, out int RecsOut, int Options, String CommandText, ref Object Params, ref Object OwnerData);

        object AS_DataRequest(String ProviderName, object Data);

        object AS_GetProviderNames();

        object AS_GetParams(String ProviderName, ref Object OwnerData);

        object AS_RowRequest(String ProviderName, Object Row, int RequestType, ref Object OwnerData);

        void AS_Execute(String ProviderName, String CommandText, ref object Params, ref Object OwnerData);
    }
}
