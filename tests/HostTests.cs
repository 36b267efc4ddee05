/*
 * Runs the local transport site in a separate host over a seeded database and calls its service
 * through a WCF client. HostFixture saves a UNLOCO, a company, a branch with that home port and a
 * BRN department. It then builds TestData on the same factory and saves again before starting the
 * host. xUnit makes one fixture for the whole test class, and each test instance opens its own
 * channel to LocalTransportService.svc.
 */
using System;
using System.Linq;
using System.Net;
using System.ServiceModel;
using CargoWise.EntityFramework;
using Enterprise.LocalTransport.Mobile.WebService;
using Enterprise.LocalTransport.Mobile.WebService.TestFiles;
using Enterprise.MasterFiles.Business;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>Seeds a database, then runs ./start with it until the tests are done.</summary>
    public class HostFixture : IDisposable
    {
        public readonly string Url;
        public readonly TestData Data;
        readonly SiteHost host;

        public HostFixture()
        {
            var file = TestDatabase.Create();
            var factory = new BusinessObjectFactory();
            factory.New<RefUNLOCO>().RL_Code = "AUSYD";
            var company = factory.New<GlbCompany>();
            var branch = factory.New<GlbBranch>();
            branch.GB_GC = company.PK;
            branch.GB_RL_NKHomePort = "AUSYD";
            factory.New<GlbDepartment>().GE_Code = "BRN";
            // TestData is built only after these rows are saved, and its own rows need the second
            // save.
            factory.Save();
            Data = new TestData(factory);
            factory.Save();
            host = new SiteHost(file, "localtransport/Default.aspx");
            Url = host.Url + "localtransport/";
        }

        public string StartPage()
        {
            using (var web = new WebClient())
                return web.DownloadString(Url + "Default.aspx");
        }

        public void Dispose()
        {
            host.Dispose();
        }
    }

    /// <summary>The start page and the service over HTTP, through a WCF client.</summary>
    public class HostTests : IClassFixture<HostFixture>
    {
        readonly HostFixture host;
        readonly ILocalTransportService client;

        public HostTests(HostFixture host)
        {
            this.host = host;
            client = new ChannelFactory<ILocalTransportService>(new BasicHttpBinding(),
                new EndpointAddress(host.Url + "LocalTransportService.svc")).CreateChannel();
        }

        [Fact]
        public void StartPageOpens()
        {
            Assert.Contains("form1", host.StartPage());
        }

        [Fact]
        public void LegTimeRoundTrip()
        {
            var key = host.Data.Key;
            // The key only passes with TestData's ClientLoginKey copied in; the rejection test
            // calls with Data.Key as it comes and gets a licence fault.
            key.ClientLoginKey = host.Data.ClientLoginKey;
            var leg = client.GetLegs(host.Data.Driver1.PK, key).WebLegList.Single();
            // A fresh leg has no pickup time yet, which comes over the wire as DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, leg.PickupTimeIn);

            var time = new DateTime(2026, 12, 1, 8, 30, 15, DateTimeKind.Utc);
            // The update answers with the same client login key, and a new read returns the stored
            // UTC time exactly.
            Assert.Equal(host.Data.ClientLoginKey, client.UpdateLegTime(leg.LegPK, WebLegTime.PickupIn, time, key).ClientLoginKey);
            Assert.Equal(time, client.GetLegs(host.Data.Driver1.PK, key).WebLegList.Single().PickupTimeIn, TimeSpan.Zero);
        }

        [Fact]
        public void RejectedKeyFaultNamesTheActor()
        {
            var fault = Assert.ThrowsAny<FaultException>(() => client.GetLegs(host.Data.Driver1.PK, host.Data.Key));
            // The fault message names the rejecting actor.
            Assert.Contains(ExceptionActor.IncorrectLicence.ToString(), fault.Message);
        }
    }
}
