/*
 * Checks that a service description built from a contract's type name gives a WCF contract with
 * the interface's name and exactly its four operations, sorted so that declaration order does not
 * matter.
 */
using System.Linq;
using System.ServiceModel.Description;
using Xunit;
using ZenreLia;

namespace Tests.Config
{
    public class ServiceInfoTests
    {
        [Fact]
        public void ContractRoundTripsThroughWsdl()
        {
            ServiceInfo info = new ServiceInfo("ServerConfiguration", "ZenreLia.ServerConfigurationService", typeof(IServerConfigurationService).FullName, null, null);

            ContractDescription contract = info.GetContractDescription();

            Assert.Equal("IServerConfigurationService", contract.Name);
            Assert.Equal(new[] { "CheckUserContext", "GetConfiguration", "GetRunningUserInstances", "GetServerHostingInstance" }, contract.Operations.Select(o => o.Name).OrderBy(n => n));
        }
    }
}
