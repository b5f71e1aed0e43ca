/*
 * Reads and grants Windows account rights on the local machine through the LSA policy API.
 * GetRights and SetRight follow the same sequence. First, LookupAccountName is called once to
 * learn the SID and domain-name sizes, then again with buffers of those sizes. Next, LsaOpenPolicy
 * opens a handle with a combined access mask, the LSA call runs, and the handle, LSA-owned memory
 * and SID buffer are released before any error is raised. NTSTATUS results are converted with
 * LsaNtStatusToWinError, and a positive Win32 code at the end becomes an ApplicationException
 * naming the failed step. No state is kept between calls; SetRights just repeats SetRight for each
 * name.
 */
namespace LSAController
{
    using System.Text;
    using System.Runtime.InteropServices;
    using System.Collections.Generic;
    using System.Linq;

    public class LocalSecurityAuthorityController
    {
        /// <summary>
        /// LSA_UNICODE_STRING
        /// </summary>
        private struct LSA_UNICODE_STRING
        {
            /// <summary>
            /// Byte count of the text without any terminating null; for "SeServiceLogonRight" (19
            /// UTF-16 characters) it is 38.
            /// </summary>
            public ushort Length;
            /// <summary>
            /// Size in bytes of the buffer that Buffer points to; SetRight sets it two bytes above
            /// Length to cover the null terminator.
            /// </summary>
            public ushort MaximumLength;
            /// <summary>
            /// Readers take the text length from Length instead of scanning this buffer for a
            /// terminator.
            /// </summary>
            public System.IntPtr Buffer;
        }

        /// <summary>
        /// LSA_AccessPolicy
        /// </summary>
        [System.Flags]
        private enum LSA_AccessPolicy : long
        {
            /// <summary>
            /// POLICY_VIEW_LOCAL_INFORMATION
            /// </summary>
            POLICY_VIEW_LOCAL_INFORMATION = 0x00000001L,
            /// <summary>
            /// POLICY_VIEW_AUDIT_INFORMATION
            /// </summary>
            POLICY_VIEW_AUDIT_INFORMATION = 0x00000002L,
            /// <summary>
            /// POLICY_GET_PRIVATE_INFORMATION
            /// </summary>
            POLICY_GET_PRIVATE_INFORMATION = 0x00000004L,
            /// <summary>
            /// POLICY_TRUST_ADMIN
            /// </summary>
            POLICY_TRUST_ADMIN = 0x00000008L,
            /// <summary>
            /// POLICY_CREATE_ACCOUNT
            /// </summary>
            POLICY_CREATE_ACCOUNT = 0x00000010L,
            /// <summary>
            /// POLICY_CREATE_SECRET
            /// </summary>
            POLICY_CREATE_SECRET = 0x00000020L,
            /// <summary>
            /// POLICY_CREATE_PRIVILEGE
            /// </summary>
            POLICY_CREATE_PRIVILEGE = 0x00000040L,
            /// <summary>
            /// POLICY_SET_DEFAULT_QUOTA_LIMITS
            /// </summary>
            POLICY_SET_DEFAULT_QUOTA_LIMITS = 0x00000080L,
            /// <summary>
            /// POLICY_SET_AUDIT_REQUIREMENTS
            /// </summary>
            POLICY_SET_AUDIT_REQUIREMENTS = 0x00000100L,
            /// <summary>
            /// POLICY_AUDIT_LOG_ADMIN
            /// </summary>
            POLICY_AUDIT_LOG_ADMIN = 0x00000200L,
            /// <summary>
            /// POLICY_SERVER_ADMIN
            /// </summary>
            POLICY_SERVER_ADMIN = 0x00000400L,
            /// <summary>
            /// POLICY_LOOKUP_NAMES
            /// </summary>
            POLICY_LOOKUP_NAMES = 0x00000800L,
            /// <summary>
            /// POLICY_NOTIFICATION
            /// </summary>
            POLICY_NOTIFICATION = 0x00001000L
        }

        /// <summary>
        /// LSA_OBJECT_ATTRIBUTES
        /// </summary>
        private struct LSA_OBJECT_ATTRIBUTES
        {
            /// <summary>
            /// CreateLSAObject leaves this and every other field at zero, so the struct is passed
            /// entirely zeroed.
            /// </summary>
            public int Length;
            public System.IntPtr RootDirectory;
            public LSA_UNICODE_STRING ObjectName;
            public uint Attributes;
            public System.IntPtr SecurityDescriptor;
            public System.IntPtr SecurityQualityOfService;
        }

        /// <summary>
        /// Equals 0x1FFF, the bitwise OR of all thirteen LSA_AccessPolicy flags from 0x0001 to
        /// 0x1000; every LsaOpenPolicy call in this class requests it.
        /// </summary>
        private const int Access = 8191;

        /// <summary>
        /// What LsaEnumerateAccountRights returns for an account that holds no rights.
        /// </summary>
        private const int STATUS_OBJECT_NAME_NOT_FOUND = unchecked((int)0xC0000034);

        /// <summary>
        /// The NTSTATUS comes back as uint, and callers cast it unchecked to int before
        /// LsaNtStatusToWinError so high-bit error codes keep their bit pattern.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "LsaOpenPolicy")]
        static extern uint LsaOpenPolicy(ref LSA_UNICODE_STRING SystemName, ref LSA_OBJECT_ATTRIBUTES ObjectAttributes,
            int DesiredAccess, out System.IntPtr PolicyHandle);

        /// <summary>
        /// The rights array is marshaled as a block of LSA_UNICODE_STRING structs, so each Buffer
        /// must point to unmanaged memory valid for the whole call.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "LsaAddAccountRights", SetLastError = true)]
        private static extern int LsaAddAccountRights(
            System.IntPtr PolicyHandle,
            System.IntPtr AccountSid,
            LSA_UNICODE_STRING[] UserRights,
            int CountOfRights);

        [DllImport("advapi32", EntryPoint = "FreeSid")]
        public static extern void FreeSid(System.IntPtr pSid);

        /// <summary>
        /// cbsid and cbdomainLength are in/out sizes: a call with buffers that are too small fills
        /// them with the sizes needed.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "LookupAccountName", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool LookupAccountName(string lpSystemName, string lpAccountName, System.IntPtr psid, ref int cbsid, StringBuilder domainName, ref int cbdomainLength, ref int use);

        [DllImport("advapi32.dll", EntryPoint = "IsValidSid")]
        private static extern bool IsValidSid(System.IntPtr pSid);

        [DllImport("advapi32.dll", EntryPoint = "LsaClose")]
        private static extern int LsaClose(System.IntPtr ObjectHandle);

        [DllImport("kernel32.dll", EntryPoint = "GetLastError")]
        private static extern int GetLastError();

        [DllImport("advapi32.dll", EntryPoint = "LsaNtStatusToWinError")]
        private static extern int LsaNtStatusToWinError(int status);

        [DllImport("advapi32.dll", EntryPoint = "LsaFreeMemory")]
        private static extern int LsaFreeMemory(System.IntPtr Buffer);

        /// <summary>
        /// On success UserRightsPtr points to an LSA-allocated array of CountOfRights
        /// LSA_UNICODE_STRING entries, which must be released with LsaFreeMemory.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "LsaEnumerateAccountRights", SetLastError = true)]
        private static extern int LsaEnumerateAccountRights(
            System.IntPtr PolicyHandle, 
            System.IntPtr AccountSid, 
            out System.IntPtr UserRightsPtr, 
            out int CountOfRights);

        /// <summary>
        /// Returns the names of the rights directly assigned to accountName, in the order LSA lists
        /// them; an account with none yields an empty list. Throws ApplicationException when the
        /// name cannot be resolved, the policy cannot be opened or enumeration fails.
        /// </summary>
        public IList<string> GetRights(string accountName)
        {
            IList<string> rights = new List<string>();
            string errorMessage = string.Empty;
            long wnError = 0;
            System.IntPtr pSid = System.IntPtr.Zero;
            int cbSid = 0;
            StringBuilder referencedDomainName = new StringBuilder();
            int cbReferencedDomainName = 0;
            int use = 0;
            // This first lookup passes a zero SID pointer and zero sizes only to learn the sizes
            // needed, so its return value is ignored.
            LookupAccountName("", accountName, pSid, ref cbSid, referencedDomainName, ref cbReferencedDomainName, ref use);
            // cbReferencedDomainName now holds the character count the domain name needs, which
            // becomes the builder's capacity.
            referencedDomainName = new StringBuilder(cbReferencedDomainName);
            // If the name cannot be resolved, cbSid stays 0 and the second lookup fails. The error
            // is then reported through the last Win32 error.
            pSid = Marshal.AllocHGlobal(cbSid);
            if (!LookupAccountName(string.Empty, accountName, pSid, ref cbSid, referencedDomainName, ref cbReferencedDomainName, ref use))
            {
                // On this path the policy is never opened, so only the SID buffer is left to free
                // below.
                wnError = Marshal.GetLastWin32Error();
                errorMessage = "LookupAccountName failed: " + wnError;
            }
            else
            {
                LSA_UNICODE_STRING systemName = new LSA_UNICODE_STRING();
                System.IntPtr policyHandle = System.IntPtr.Zero;
                System.IntPtr tempRights = System.IntPtr.Zero;
                int countOfRights = 0;
                LSA_OBJECT_ATTRIBUTES objAttrs = CreateLSAObject();
                // systemName keeps a zero Buffer and zero lengths, so no remote computer name is
                // passed.
                uint ret = LsaOpenPolicy(ref systemName, ref objAttrs, Access, out policyHandle);
                // A zero NTSTATUS maps to zero, so any nonzero result skips enumeration and
                // LsaClose.
                wnError = LsaNtStatusToWinError(unchecked((int)ret));
                if (wnError != 0)
                {
                    errorMessage = string.Format("OpenPolicy failed: {0}.", wnError);
                }
                else
                {
                    int errorCode = LsaEnumerateAccountRights(policyHandle, pSid, out tempRights, out countOfRights);
                    // An account that holds no rights has none to list, which is not a failure.
                    wnError = errorCode == STATUS_OBJECT_NAME_NOT_FOUND ? 0 : LsaNtStatusToWinError(errorCode);
                    if (wnError != 0)
                    {
                        errorMessage = string.Format("LsaEnumerateAccountRights failed: {0}", wnError);
                    }

                    // Walks the returned array by address, stepping
                    // Marshal.SizeOf(LSA_UNICODE_STRING) bytes per entry. That is 16 in a 64-bit
                    // process (two ushorts, four bytes of padding, an 8-byte pointer) and 8 in a
                    // 32-bit one.
                    long cursor = tempRights.ToInt64();
                    var userRight = new LSA_UNICODE_STRING();
                    for (int i = 0; i < countOfRights; i++)
                    {
                        userRight =
                            (LSA_UNICODE_STRING)
                            Marshal.PtrToStructure(new System.IntPtr(cursor), typeof (LSA_UNICODE_STRING));
                        // UTF-16 text, read up to userRight.Length, which counts bytes.
                        string right = Marshal.PtrToStringUni(userRight.Buffer, userRight.Length / 2);
                        rights.Add(right);
                        cursor += Marshal.SizeOf(userRight);
                    }

                    // The LSA buffer is released only after each entry has been copied into a
                    // managed string; the policy handle is closed after it.
                    LsaFreeMemory(tempRights);
                    LsaClose(policyHandle);
                }
            }

            // Runs on every path, whether or not the lookup succeeded, because pSid was allocated
            // before the second lookup.
            Marshal.FreeHGlobal(pSid);

            // The throw comes only after cleanup, so no handle or buffer is left open by it; a
            // zero code returns the collected list.
            if (wnError > 0)
            {
                throw new System.ApplicationException(string.Format("Error occured in LSA, error code {0}, detail: {1}", wnError, errorMessage));
            }

            return rights;
        }

        /// <summary>
        /// Grant target account a privilege
        /// </summary>
        /// <param name="accountName">Target user or group</param>
        /// <param name="privilegeName">Privilege name</param>
        public void SetRight(string accountName, string privilegeName)
        {
            long wnError = 0;
            string errorMessage = string.Empty;

            // pSid points to a SID structure.
            System.IntPtr pSid = System.IntPtr.Zero;
            int cbSid = 0;
            StringBuilder referencedDomainName = new StringBuilder();
            int cbReferencedDomainName = 0;
            int use = 0;

            // first call of the function only returns the cbSid, cbReferencedDomainName and use information
            LookupAccountName("", accountName, pSid, ref cbSid, referencedDomainName, ref cbReferencedDomainName, ref use);

            // reserve memory for domain name
            referencedDomainName = new StringBuilder(cbReferencedDomainName);

            // reserve memory for the SID
            pSid = Marshal.AllocHGlobal(cbSid);

            // Second call of the function with the referencedDomainName and pSid initialized.
            if (!LookupAccountName("", accountName, pSid, ref cbSid, referencedDomainName, ref cbReferencedDomainName, ref use))
            {
                // The import sets SetLastError, so this reads the code left by the failed second
                // lookup.
                wnError = Marshal.GetLastWin32Error();
                errorMessage = string.Format("LookupAccountName failed: {0}", wnError);
            }
            else
            {
                LSA_UNICODE_STRING systemName = new LSA_UNICODE_STRING();
                System.IntPtr policyHandle = System.IntPtr.Zero;
                LSA_OBJECT_ATTRIBUTES objAttrs = CreateLSAObject();
                uint ret = LsaOpenPolicy(ref systemName, ref objAttrs, Access, out policyHandle);
                wnError = LsaNtStatusToWinError(unchecked((int)ret));
                if (wnError != 0)
                {
                    errorMessage = string.Format("OpenPolicy failed: {0} ", wnError);
                }
                else
                {
                    // The requested right is wrapped by hand in a one-element LSA_UNICODE_STRING
                    // array.
                    LSA_UNICODE_STRING[] userRights = new LSA_UNICODE_STRING[1];
                    userRights[0] = new LSA_UNICODE_STRING();
                    // Copies the name into unmanaged memory as UTF-16 with a terminating null; it
                    // is freed below once LsaAddAccountRights returns.
                    userRights[0].Buffer = Marshal.StringToHGlobalUni(privilegeName);
                    // Length counts bytes without the terminator, and MaximumLength includes it:
                    // "SeServiceLogonRight" gives 38 and 40. The ushort casts wrap for names
                    // longer than 32767 characters.
                    userRights[0].Length = (ushort)(privilegeName.Length * 2);
                    userRights[0].MaximumLength = (ushort)((privilegeName.Length + 1) * 2);
                    int errorCode = LsaAddAccountRights(policyHandle, pSid, userRights, 1);
                    // Any nonzero Win32 code is recorded here, yet the string buffer and policy
                    // handle are still released before the throw below.
                    wnError = LsaNtStatusToWinError(errorCode);
                    if (wnError != 0)
                    {
                        errorMessage = string.Format("LsaAddAccountRights failed: {0}", wnError);
                    }

                    Marshal.FreeHGlobal(userRights[0].Buffer);
                    LsaClose(policyHandle);
                }
            }

            Marshal.FreeHGlobal(pSid);

            // The message names the right and the account, with the failed step and its code in
            // the detail.
            if (wnError > 0)
            {
                throw new System.ApplicationException(string.Format("Failed to add right {0} to {1}. Error detail:{2}", privilegeName, accountName, errorMessage));
            }
        }

        /// <summary>
        /// Add rights to account
        /// </summary>
        public void SetRights(string accountName, IList<string> rights)
        {
            // Grants rights one at a time in list order; the first failure throws out of ForEach,
            // leaving earlier rights granted and later ones untried. A null list throws from
            // ToList before any call.
            rights.ToList().ForEach(right => SetRight(accountName, right));
        }

        /// <summary>
        /// Create LSA_OBJECT_ATTRIBUTES
        /// </summary>
        /// <returns>LSA_OBJECT_ATTRIBUTES</returns>
        private static LSA_OBJECT_ATTRIBUTES CreateLSAObject()
        {
            // The explicit assignments below repeat the default zero values, and ObjectName stays
            // an empty LSA_UNICODE_STRING.
            var objAttrs = new LSA_OBJECT_ATTRIBUTES();
            objAttrs.Length = 0;
            objAttrs.RootDirectory = System.IntPtr.Zero;
            objAttrs.Attributes = 0;
            objAttrs.SecurityDescriptor = System.IntPtr.Zero;
            objAttrs.SecurityQualityOfService = System.IntPtr.Zero;
            return objAttrs;
        }
    }
}
