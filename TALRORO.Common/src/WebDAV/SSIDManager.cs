/*
 * Derives a small per-user number from the current Windows account SID and caches it as a string.
 */
using System;
using System.Collections;
using System.Security.Principal;
using TALRORO.Common.Util;

namespace TALRORO.Common.WebDAV
{
    public class SSIDManager
    {
        private static string _ssID;
        public static string WindowSSID
        {
            get
            {
                // Computed on first read, then cached.
                if (string.IsNullOrEmpty(_ssID))
                {
                    WindowsIdentity identity = WindowsIdentity.GetCurrent();
                    _ssID = GetCombinedValue(identity.User.Value).ToString();
                }

                return _ssID;
            }
        }

        /// <summary>
        /// Get Combined value from the origi string.
        /// </summary>
        /// <param name="origiString"></param>
        /// <returns></returns>
        public static int GetCombinedValue(string origiString)
        {
            byte[] hs = StringUtil.GetMd5Hash(origiString);
            string res = "";
            for (int i = 0; i < 16; i++)
            {
                // Eight even indices give eight bits; BitArray counts from the first byte's low
                // bit, so bit 3 comes from hs[i] and hs[i+1] has no effect. E.g. "10000001"
                // becomes 129, so results range 0 to 255.
                if (i % 2 == 0)
                {
                    byte[] b = new byte[] { hs[i], hs[i + 1] };
                    BitArray bitA = new BitArray(b);
                    bool s = bitA.Get(3);
                    res += s ? "1" : "0"; //int16 stands for using 16 bit array, make sure don't get 16 bit value.
                }
            }

            return Convert.ToInt32(res, 2);
        }

    }
}
