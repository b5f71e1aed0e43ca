/*
 * Tests LocalSecurityAuthorityController against the advapi32 library loaded beside
 * LSAController.dll. It covers granting rights and reading them back. It also checks the
 * ApplicationException messages for an unknown account and for a caller not allowed to open the
 * policy.
 */
using System;
using System.Runtime.InteropServices;
using LSAController;
using Xunit;

namespace Alpha.Backups.Tests
{
    /// <summary>
    /// Through the advapi32 stand-in (stubs/advapi32) built beside LSAController.dll.
    /// </summary>
    public class LocalSecurityAuthorityControllerTests
    {
        /// <summary>
        /// libc seteuid changes the effective user id; switching back to 0 only works when the
        /// process started as root.
        /// </summary>
        [DllImport("libc")]
        static extern int seteuid(uint euid);

        [Fact]
        public void SetRightsOtorgaLosDerechosQueGetRightsDevuelve()
        {
            var lsa = new LocalSecurityAuthorityController();

            lsa.SetRights("root", new[] { LocalSecurityAuthorityRights.LogonAsService, LocalSecurityAuthorityRights.LogonAsBatchJob });

            // The two enum values map to these right names, returned in the order they were
            // granted.
            Assert.Equal(new[] { "SeServiceLogonRight", "SeBatchLogonRight" }, lsa.GetRights("root"));
        }

        [Fact]
        public void UnaCuentaDesconocidaOUnUsuarioQueNoEsAdministradorLanzaElErrorDeLsa()
        {
            var lsa = new LocalSecurityAuthorityController();

            Assert.Contains("LookupAccountName failed: 1332", Assert.Throws<ApplicationException>(() => lsa.SetRights("no-existe", new[] { "SeServiceLogonRight" })).Message);
            Assert.Contains("LookupAccountName failed: 1332", Assert.Throws<ApplicationException>(() => lsa.GetRights("no-existe")).Message);
            // A known account with no rights gives an empty array, not an error.
            Assert.Empty(lsa.GetRights("daemon"));
            // Drops the effective user id from 0, so opening the policy is denied.
            seteuid(65534);
            try
            {
                Assert.Contains("OpenPolicy failed: 5", Assert.Throws<ApplicationException>(() => lsa.GetRights("root")).Message);
                Assert.Contains("OpenPolicy failed: 5", Assert.Throws<ApplicationException>(() => lsa.SetRight("root", "SeServiceLogonRight")).Message);
            }
            finally
            {
                // Restores root even if an assertion failed, so later tests still run with it.
                seteuid(0);
            }
        }
    }
}
