namespace LSAController
{
    /// <summary>
    /// Account right name strings for the account-rights calls. The values are case-sensitive names
    /// that the Local Security Authority recognises.
    /// </summary>
    public class LocalSecurityAuthorityRights
    {
        /// <summary>
        /// SE_SERVICE_LOGON_NAME
        /// </summary>
        public const string LogonAsService = "SeServiceLogonRight";

        /// <summary>
        /// SE_BATCH_LOGON_NAME
        /// </summary>
        public const string LogonAsBatchJob = "SeBatchLogonRight";

        /// <summary>
        /// SE_INTERACTIVE_LOGON_NAME
        /// </summary>
        public const string InteractiveLogon = "SeInteractiveLogonRight";

        /// <summary>
        /// SE_NETWORK_LOGON_NAME
        /// </summary>
        public const string NetworkLogon = "SeNetworkLogonRight";

        /// <summary>
        /// SE_AUDIT_NAME
        /// </summary>
        public const string GenerateSecurityAudits = "SeAuditPrivilege";
    }
}
