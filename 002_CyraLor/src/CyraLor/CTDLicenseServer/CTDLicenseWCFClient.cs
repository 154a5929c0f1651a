using System.ServiceModel;
using System.ServiceModel.Channels;

namespace CyraLor.CTDLicenseServer
{
    /// <summary>
    /// The licence server's WCF contract: GetLicense answers a machine's encrypted lease request.
    /// </summary>
    [ServiceContract]
    public interface ICTDLicenseWCF
    {
        [OperationContract]
        string GetLicense(string machineName, string encryptedMessage);
    }

    /// <summary>
    /// Client proxy of the licence server (CServerLicense).
    /// </summary>
    public class CTDLicenseWCFClient : ClientBase<ICTDLicenseWCF>, ICTDLicenseWCF
    {
        public CTDLicenseWCFClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }

        public string GetLicense(string machineName, string encryptedMessage)
        {
            return Channel.GetLicense(machineName, encryptedMessage);
        }
    }
}
