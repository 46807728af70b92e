/*
 * Process-wide relay between code that needs a biometric check and the code that performs it. A
 * caller raises BiometricPromptCallback through BiometricPromptAuthencation, and the handler
 * reports back through BiometricResult, which forwards to BiometricResultBack.
 */
using System;

namespace TALRORO.Common.Util
{
    public class BiometricUtil
    {
        private static BiometricUtil m_Instacne = null;
        private static object m_SyncLock = new object();

        /// <summary>
        /// A plain delegate field, so assigning it replaces any earlier handler.
        /// </summary>
        public Action<bool, string, int> BiometricResultBack;
        public event EventHandler BiometricPromptCallback;

        /// <summary>
        /// Created lazily with double-checked locking, so concurrent first calls share one
        /// instance.
        /// </summary>
        public static BiometricUtil Instance
        {
            get 
            {
                if (m_Instacne == null)
                {
                    lock (m_SyncLock)
                    {
                        if (m_Instacne == null)
                        {
                            m_Instacne = new BiometricUtil();
                        }
                    }
                }

                return m_Instacne;
            }
        }
        public void BiometricPromptAuthencation()
        {
            if (BiometricPromptCallback != null)
            {
                // Raised with a null sender and null args, so handlers must not rely on either.
                BiometricPromptCallback?.Invoke(null, null);
            }
        }

        public void BiometricResult(bool result, string msg, int errorCode = 0)
        {
            if (BiometricResultBack != null)
            {
                BiometricResultBack(result, msg, errorCode);
            }
        }
    }
}
