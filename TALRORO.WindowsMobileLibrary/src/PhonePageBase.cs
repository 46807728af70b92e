/*
 * Supplies a base phone page with shared session helpers: a lazily created APIUtil, the
 * application settings store, a popup slot and the current customer read from the WellaNoSystem
 * singleton. ForgetMe and SaveAndQuite update username-keyed settings and then call LogOff, which
 * closes the page's popup and asks APIUtil to log off with LogOffDone as the callback. On success
 * LogOffDone clears the session, flags the next logon in phone state and navigates back. Further
 * helpers clear an event's handlers by reflection, query the network and drop a saved path from
 * phone state.
 */
using System;
using System.IO.IsolatedStorage;
using System.Reflection;
using TALRORO.Common;
using TALRORO.Common.API;
using TALRORO.Common.DataAccess;
using Microsoft.Phone.Controls;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Phone.Net.NetworkInformation;

namespace TALRORO.WindowsMobileLibrary
{
    public class PhonePageBase : PhoneApplicationPage
    {
        #region API Util

        private APIUtil m_apiUtil;

        protected APIUtil apiUtil
        {
            get
            {
                if (m_apiUtil == null)
                {
                    m_apiUtil = new APIUtil();
                }
                return m_apiUtil;
            }
        }

        #endregion

        /// <summary>
        /// The keys used here are "name", "password" and each customer's username, which maps to a
        /// saved path.
        /// </summary>
        protected IsolatedStorageSettings userSettings = IsolatedStorageSettings.ApplicationSettings;

        #region My methods

        public Popup pop;//调用Popbar
        public Customers Customer { get { return WellaNoSystem.Instance.Customer; } }


        #endregion   

        protected void ForgetMe()
        {
            // The credential pair is removed only when both keys exist, so a lone "name" or
            // "password" stays.
            if (userSettings.Contains("name") && userSettings.Contains("password"))
            {
                userSettings.Remove("name");
                userSettings.Remove("password");
            }
            if (userSettings.Contains(this.Customer.Username))
                this.userSettings.Remove(Customer.Username);
            this.LogOff();
        }

        /// <summary>
        /// Needs a logged-on Customer; for example, path "\\Docs" is stored under the username,
        /// while "\\" removes that entry instead.
        /// </summary>
        protected void SaveAndQuite(string path)
        {
            if (path != "\\")
                if (userSettings.Contains(this.Customer.Username))
                    userSettings[Customer.Username] = path;
                else
                    userSettings.Add(this.Customer.Username, path);
            else
                if (userSettings.Contains(this.Customer.Username))
                    userSettings.Remove(this.Customer.Username);
            this.LogOff();
        }

        public void LogOff()
        {
            // Closes only this page's pop, not a popup opened through a ControlBase.
            if (pop != null && pop.IsOpen)
                pop.IsOpen = false;
            apiUtil.APILogOff(LogOffDone);
        }

        public void LogOffDone(FuncResult<bool> fret)
        {
            if (fret.Result)
            {
                // Queues the work on the page's dispatcher thread; an exception thrown inside it
                // surfaces there, not to LogOff's caller.
                this.Dispatcher.BeginInvoke(() =>
                {
                    WellaNoSystem.Instance.SessionID = null;
                    WellaNoSystem.Instance.Customer = null;
                    if (base.NavigationService.CanGoBack)
                    {
                        // Sets the flag whether or not the key already exists, so the page
                        // navigated back to can read it as true.
                        if (Microsoft.Phone.Shell.PhoneApplicationService.Current.State.ContainsKey("NotFristLogOn"))
                            Microsoft.Phone.Shell.PhoneApplicationService.Current.State["NotFristLogOn"] = true;
                        else
                            Microsoft.Phone.Shell.PhoneApplicationService.Current.State.Add("NotFristLogOn", true);
                        base.NavigationService.GoBack();
                    }
                    else
                    {
                        // Reached when the back stack is empty, after the session and customer
                        // have already been cleared.
                        throw new Exception("Page Stack has some error!");
                    }
                });
            }
            else
            {
                this.Dispatcher.BeginInvoke(() =>
                {
                    throw new Exception("LogOff Faild");
                });
            }
        }

        #region PopBar方法

        public void PopBarOpen(ControlBase ThisPopBar)
        {
            if (pop != null)
                pop.IsOpen = false;
            pop = new Popup();
            pop.Child = ThisPopBar;
            pop.IsOpen = true;
            // Hides the bar while the popup is open; PopBarClose restores it.
            if (this.ApplicationBar != null)
                this.ApplicationBar.IsVisible = false;
        }

        public void PopBarClose()
        {
            // pop is null until PopBarOpen has run, so the call order matters.
            pop.IsOpen = false;
            if (this.ApplicationBar != null && !this.ApplicationBar.IsVisible)
                this.ApplicationBar.IsVisible = true;
        }

        #endregion

        /// <summary>
        /// Finds the named instance event, then a field of the same name on its declaring type, and
        /// sets that field to null, dropping every handler stored there; if no such field exists,
        /// nothing changes.
        /// </summary>
        protected void ClearAllEvents(object objectHasEvents, string eventName)
        {
            if (objectHasEvents == null) return;
            try
            {
                var events =
                  objectHasEvents.GetType()
                        .GetEvents(BindingFlags.Public | BindingFlags.NonPublic |
                                   BindingFlags.Instance);
                if (events == null || events.Length < 1) return;

                for (int i = 0; i < events.Length; i++)
                {
                    EventInfo ei = events[i];
                    if (ei.Name == eventName)
                    {
                        // IF you want CLEAR event handler
                        FieldInfo fi = ei.DeclaringType.GetField(ei.Name,
                                           BindingFlags.Public | BindingFlags.NonPublic |
                                           BindingFlags.Instance);
                        if (fi == null) break;

                        fi.SetValue(objectHasEvents, null);
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        protected bool CheckNetworkAvailable()
        {
            return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
        }

        protected NetworkInterfaceType GetNetworkType()
        {
            return Microsoft.Phone.Net.NetworkInformation.NetworkInterface.NetworkInterfaceType;
        }

        protected void ClearDataInPhoneService()
        {
            if (Microsoft.Phone.Shell.PhoneApplicationService.Current.State.ContainsKey("CurrentPath"))
                Microsoft.Phone.Shell.PhoneApplicationService.Current.State.Remove("CurrentPath");
        }
    }
}
