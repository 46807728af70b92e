/*
 * Drives the sign-in and sign-up panorama. The constructor and OnNavigatedTo fill the logon fields
 * from saved settings, and btnLogon_Click starts a chain of callbacks: APIRedirect first, then
 * APILogon, with results arriving in GetHostComplete and LogonComplete. Those callbacks move to
 * the UI thread through Dispatcher.BeginInvoke before touching controls, open and close the
 * progress popup, and on success navigate to the folder list. Sign-up runs separately through
 * CheckInfo, APISignUpNewUser and CreatComplete. Remembered credentials live in userSettings under
 * "name" and "password", the password stored as Base64 of ProtectedData output.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using TALRORO.WindowsMobile.Resource;
using TALRORO.WindowsMobile.SubModule;
using Zenvivan.Common.Util;
using TALRORO.Common;
using TALRORO.Common.DataAccess;

namespace TALRORO.WindowsMobile.Action
{
    public partial class Logon : WindowsMobileLibrary.PhonePageBase
    {
        public Logon()
        {
            InitializeComponent();
            // Both keys must exist to prefill; a lone "name" without "password" leaves the fields
            // blank and the box unchecked.
            if (userSettings.Contains("name") && userSettings.Contains("password"))
            {
                this.txtName.Text = (string)userSettings["name"];
                // RememberedPassword decrypts the stored value and falls back to the raw string
                // when it cannot.
                this.txtPassword.Password = RememberedPassword();
                RememberName.IsChecked = true;
            }
            else
            {
                this.txtName.Text = "";
                this.txtPassword.Password = "";
                RememberName.IsChecked = false;
            }

            // The forgot-password link joins the configured host and path under https; TargetName
            // "_blank" makes it open outside this page.
            ForGotLink.NavigateUri = new Uri("https://" + DictUtil.GetValue("host") + DictUtil.GetValue("ForgotPasswordUrl"));
            ForGotLink.TargetName = "_blank";

            // At construction this is only a warning; the logon and sign-up handlers repeat the
            // check before starting any request.
            if (!CheckNetworkAvailable())
            {
                MessageBox.Show(AppResource.NetworkNotAvailable);
            }
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // Clears the fields when the saved settings are gone, for example after btnLogon_Click
            // removed them because the box was unchecked.
            if (!userSettings.Contains("name") || !userSettings.Contains("password"))
            {
                this.txtName.Text = "";
                this.txtPassword.Password = "";
                RememberName.IsChecked = false;
            }

            //自动登录
            if (userSettings.Contains("name") && userSettings.Contains("password") && !PhoneApplicationService.Current.State.ContainsKey("NotFristLogOn"))
            {
                // Auto-logon runs only when both credentials are saved and the "NotFristLogOn"
                // state flag is absent; null sender and args are acceptable because btnLogon_Click
                // reads neither.
                btnLogon_Click(null, null);
            }

            //session 超时
            if (PhoneApplicationService.Current.State.ContainsKey("SessionTimeOut"))
            {
                // The timeout flag is removed here, so SessionID and Customer are dropped only
                // once per timeout.
                PhoneApplicationService.Current.State.Remove("SessionTimeOut");
                WellaNoSystem.Instance.SessionID = null;
                WellaNoSystem.Instance.Customer = null;
            }

            this.ClearDataInPhoneService();
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            MessageBoxResult r = MessageBox.Show(AppResource.ExitMess, AppResource.ExitTitle, MessageBoxButton.OKCancel);
            if (r == MessageBoxResult.OK)
            {
                // OK lets the back navigation go ahead; any other answer sets e.Cancel and keeps
                // the user on this page.
                e.Cancel = false;
            }
            else
            {
                e.Cancel = true;
            }
        }

        private void btnLogon_Click(object sender, RoutedEventArgs e)
        {
            // No request is started while the network is unavailable.
            if (!CheckNetworkAvailable())
            {
                return;
            }

            //判断用户名和密码输入不为空
            if (string.IsNullOrEmpty(this.txtName.Text))
            {
                // The name is tested untrimmed here, so a name of only spaces passes this check
                // and becomes an empty string when GetHostComplete trims it before APILogon.
                MessageBox.Show(AppResource.logonnameNull);
                return;
            }
            else if (string.IsNullOrEmpty(this.txtPassword.Password))
            {
                MessageBox.Show(AppResource.logonpasswordNull);
                return;
            }

            // APIRedirect runs first, and the logon itself starts only in GetHostComplete when
            // that step reports success.
            apiUtil.APIRedirect(GetHostComplete);
            //是否记住用户名：登录成功后才记住
            if (!(bool)RememberName.IsChecked)
            {
                // Unchecking forgets saved credentials as soon as the request starts, whatever its
                // outcome; saving happens only in LogonComplete after success.
                userSettings.Remove("name");
                userSettings.Remove("password");
            }
        }

        private void GetHostComplete(FuncResult<bool> fRet)
        {
            // A null result does nothing, and no progress popup has been opened yet at this point.
            if (fRet != null)
            {
                if (fRet.Result)
                {
                    // Runs on the UI thread because it reads the text boxes and opens the popup;
                    // the name is trimmed, the password is sent exactly as typed.
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        var _PopUpBaseControl = new ProgressBarPopUpContext();
                        this.PopBarOpen(_PopUpBaseControl);

                        string name = txtName.Text.Trim();
                        string pwd = txtPassword.Password;
                        apiUtil.APILogon(name, pwd, false, LogonComplete);
                    });
                }
                else
                {
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        PopBarClose();
                        MessageBox.Show(fRet.Description);
                    });
                }
            }
        }

        private void LogonComplete(FuncResult<bool> fRet)
        {
            //验证通过
            if (fRet.Result)
            {
                this.Dispatcher.BeginInvoke(() =>{
                    // Credentials are saved only after the server accepted them, and only if the
                    // box is still checked when the result arrives.
                    if ((bool)RememberName.IsChecked)
                    {
                        RemembermeEvent();
                    }
                    this.NavigationService.Navigate(new Uri("/Action/FolderFileList.xaml", UriKind.Relative));
                    PopBarClose();
                });
            }
            else
            {
                this.Dispatcher.BeginInvoke(() =>
                {
                    PopBarClose();
                    MessageBox.Show(fRet.Description);
                });
            }
            
        }

        private void btnSignUp_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckNetworkAvailable())
            {
                return;
            }

            SignUpNewUser();
        }


        /// <summary>
        /// Checks run in a fixed order and stop at the first failure with one message; e.g. a valid
        /// name and email with password "x" and confirmation "y" reach the last branch and show
        /// DifferentPassword. The name is trimmed before testing, the email is not.
        /// </summary>
        private bool CheckInfo()
        {
            //判断用户名输入
            if (string.IsNullOrEmpty(this.txtRegName.Text.Trim()))
            {
                MessageBox.Show(AppResource.NullForUserName);
                return false;
            }
            else if (!LogUtil.IsIsAvailableUserName(txtRegName.Text.Trim()))
            {
                MessageBox.Show(AppResource.InvalidCreatName);
                return false;
            }


            //判断email输入
            else if (txtRegEmailAddress.Text == "")
            {
                MessageBox.Show(AppResource.NullForEmail);
                return false;
            }
            else if (!LogUtil.IsIsAvailableEmailAddress(txtRegEmailAddress.Text))
            {
                MessageBox.Show(AppResource.InvalidEmailAddress);
                return false;
            }
            else if (LogUtil.IsWellaNoEmail(txtRegEmailAddress.Text))
            {
                // Addresses that LogUtil.IsWellaNoEmail accepts are refused for registration.
                MessageBox.Show(AppResource.UseTALROROEmail);
                return false;
            }

            //判断密码输入
            else if (txtPass.Password == "")
            {
                MessageBox.Show(AppResource.NullForPassword);
                return false;
            }

            //判断密码输入
            else if (txtConfPass.Password == "")
            {
                MessageBox.Show(AppResource.NullForConfirmPassword);
                return false;
            }
            else if (!txtConfPass.Password.Equals(txtPass.Password))
            {
                MessageBox.Show(AppResource.DifferentPassword);
                return false;
            }
            return true;
        }

        private void SignUpNewUser()
        {
            if (CheckInfo())
            {
                var _PopUpBaseControl = new ProgressBarPopUpContext();
                this.PopBarOpen(_PopUpBaseControl);
                // The trimmed name is registered, while the email and password go as typed.
                apiUtil.APISignUpNewUser(txtRegName.Text.Trim(), txtPass.Password, txtRegEmailAddress.Text, CreatComplete);
            }
        }

        private void CreatComplete(FuncResult<bool> fres)
        {
            if (fres.Result)
            {
                this.Dispatcher.BeginInvoke(() =>
                    {
                        // When ObjValue is false the form is emptied before the message; when true
                        // the entered details stay in place. Either way the popup closes and the
                        // returned Description is shown.
                        if (fres.ObjValue)
                        {
                            PopBarClose();
                            MessageBox.Show(fres.Description);
                        }
                        else
                        {
                            this.clearSignupTextInfo();
                            PopBarClose();
                            MessageBox.Show(fres.Description);
                        }
                    });
            }
            else
            {
                this.Dispatcher.BeginInvoke(() =>
                {
                    PopBarClose();
                    MessageBox.Show(fres.Description);
                });
            }
        }

        private void clearSignupTextInfo()
        {
            this.txtRegName.Text = "";
            this.txtRegEmailAddress.Text = "";
            this.txtPass.Password = "";
            this.txtConfPass.Password = "";
        }
     
        //记住我事件
        private void RemembermeEvent()
        {
            //密码加密后存放
            string password = Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(this.txtPassword.Password), null));
            //先判断是否存过
            if (userSettings.Contains("name") && userSettings.Contains("password"))
            {
                // Stores the password as Base64 of ProtectedData.Protect with null entropy, which
                // RememberedPassword must match to reverse it; the name is trimmed to match what
                // APILogon receives. Existing entries are replaced through the indexer, and Add is
                // used only when the check above finds them missing.
                userSettings["name"] = this.txtName.Text.Trim();
                userSettings["password"] = password;
            }
            else
            {
                userSettings.Add("name", this.txtName.Text.Trim());
                userSettings.Add("password", password);
            }
        }

        //记住的密码；旧版本存的是明文
        private string RememberedPassword()
        {
            try
            {
                // Any failure, such as a value that is not Base64 or does not decrypt, returns the
                // stored string unchanged.
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String((string)userSettings["password"]), null));
            }
            catch (Exception)
            {
                return (string)userSettings["password"];
            }
        }

        private void ScrollViewer_MouseMove(object sender, MouseEventArgs e)
        {
            // Moving focus onto the page pulls it away from the text boxes while the user scrolls.
            this.Focus();
        }

        private void UserAcitonPlace_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (PanoramaItem item in UserAcitonPlace.Items)
            {
                item.Opacity = 1;
            }
        }

        private void GestureListener_DragDelta(object sender, Microsoft.Phone.Controls.DragDeltaGestureEventArgs e)
        {
            // Only purely horizontal drags dim the panorama items to 0.75; a selection change or
            // lifting the finger restores full opacity.
            if (e.VerticalChange != 0)
            {
                return;
            }
            foreach (PanoramaItem item in UserAcitonPlace.Items)
            {
                item.Opacity = 0.75;
            }
        }

        private void UserAcitonPlace_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            foreach (PanoramaItem item in UserAcitonPlace.Items)
            {
                item.Opacity = 1;
            }
        }

    }
}
