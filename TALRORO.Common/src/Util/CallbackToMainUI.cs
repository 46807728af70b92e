/*
 * Process-wide singleton through which other code calls back into the main UI. The UI assigns the
 * public delegate fields, and callers invoke them through the matching methods; each method does
 * nothing when its delegate is unset.
 */
using System;

namespace TALRORO.Common.Util
{
    public class CallbackToMainUI
    {
        private static CallbackToMainUI m_Instacne = null;
        private static object m_SyncLock = new object();

        /// <summary>
        /// Public fields rather than events, so any code can assign or invoke them, and assigning
        /// with = replaces the current handler.
        /// </summary>
        public Action<string> WebviewCallback;
        public Action<string, string, string> WebviewLoginCallback;
        public Action WebviewClipboardCallback;
        public Action CloseAllSessionsCallback;

        /// <summary>
        /// Created on first access under a lock, with a second null check so that racing threads
        /// get the same instance.
        /// </summary>
        public static CallbackToMainUI Instance
        {
            get 
            {
                if (m_Instacne == null)
                {
                    lock (m_SyncLock)
                    {
                        if (m_Instacne == null)
                        {
                            m_Instacne = new CallbackToMainUI();
                        }
                    }
                }

                return m_Instacne;
            }
        }

        public void CloseSessions()
        {
            if (CloseAllSessionsCallback != null)
            {
                CloseAllSessionsCallback();
            }
        }
        public void Webviewback(string msg)
        {
            if (WebviewCallback != null)
            {
                WebviewCallback(msg);
            }
        }

        public void WebviewClipboard()
        {
            if (WebviewClipboardCallback != null)
            {
                WebviewClipboardCallback();
            }
        }

        /// <summary>
        /// Passes the three strings unchanged, in the same order, to WebviewLoginCallback.
        /// </summary>
        public void WebviewLoginback(string type, string idToken, string msg)
        {
            if (WebviewLoginCallback != null)
            {
                WebviewLoginCallback(type, idToken, msg);
            }
        }
    }
}
