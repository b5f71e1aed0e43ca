using System;
using LSAController;
using Xunit;

namespace Alpha.Backups.Tests
{
    /// <summary>
    /// Through the advapi32 stand-in (stubs/advapi32) built beside LSAController.dll.
    /// </summary>
    public class LocalSecurityAuthorityControllerTests
    {
        [Fact]
        public void SetRightsOtorgaLosDerechosQueGetRightsDevuelve()
        {
            var lsa = new LocalSecurityAuthorityController();

            lsa.SetRights("root", new[] { LocalSecurityAuthorityRights.LogonAsService, LocalSecurityAuthorityRights.LogonAsBatchJob });

            Assert.Equal(new[] { "SeServiceLogonRight", "SeBatchLogonRight" }, lsa.GetRights("root"));
        }

        [Fact]
        public void UnaCuentaDesconocidaOSinDerechosLanzaElErrorDeLsa()
        {
            var lsa = new LocalSecurityAuthorityController();

            Assert.Contains("LookupAccountName failed: 1332", Assert.Throws<ApplicationException>(() => lsa.SetRights("no-existe", new[] { "SeServiceLogonRight" })).Message);
            Assert.Contains("LookupAccountName failed: 1332", Assert.Throws<ApplicationException>(() => lsa.GetRights("no-existe")).Message);
            Assert.Contains("LsaEnumerateAccountRights failed: 2", Assert.Throws<ApplicationException>(() => lsa.GetRights("daemon")).Message);
        }
    }
}
