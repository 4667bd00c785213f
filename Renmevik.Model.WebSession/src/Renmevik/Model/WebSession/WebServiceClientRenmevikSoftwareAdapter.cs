using System.ServiceModel;
using Renmevik.Common;
using Renmevik.DCPSecurity.Base;
using Renmevik.LibraryCore.WebServices;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// Synchronous calls of the cloud library for programs without a session (the uploader).
    /// </summary>
    public class WebServiceClientRenmevikSoftwareAdapter
    {
        public CreateSecurityTokenResult CreateAutomaticSecurityToken(AutomaticLoginInfo automaticLoginInfo)
        {
            return Call(s => s.CreateAutomaticSecurityToken(automaticLoginInfo));
        }

        public PoolCollectionInfo[] GetPoolCollectionInfo(ContentPoolInfoServiceKind serviceKind, long[] rootNodeIds, int first, int count, string securityToken)
        {
            return Call(s => s.GetPoolCollectionInfo(serviceKind, rootNodeIds, first, count, securityToken));
        }

        public CreateCollectionResult CreateCollection(CreateCollectionRequest request, string securityToken)
        {
            return Call(s => s.CreateCollection(request, securityToken));
        }

        private static T Call<T>(System.Func<ICloudLibraryService, T> call)
        {
            ICloudLibraryService channel = WebServiceClient.CreateChannel();
            try
            {
                T result = call(channel);
                ((IClientChannel)channel).Close();
                return result;
            }
            catch
            {
                ((IClientChannel)channel).Abort();
                throw;
            }
        }
    }
}
