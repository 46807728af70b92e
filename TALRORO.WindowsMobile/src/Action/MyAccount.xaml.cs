/*
 * Loads the customer's account details and then their balance by chaining two API calls, and binds
 * each result to its own part of the page. The constructor opens a progress popup and requests
 * customer info. On success, GetInfoComplete binds WellaNoSystem.Instance.Customer and requests
 * the balance. GetAccountComplete then binds the returned AccountBalance and closes the popup.
 * Both callbacks post their UI work through Dispatcher.BeginInvoke. On failure, each callback
 * closes the popup and shows the description; status 1 also sets the "SessionTimeOut" flag in
 * application state and goes back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using TALRORO.Common;
using TALRORO.Common.DataAccess;
using System.ComponentModel;

namespace TALRORO.WindowsMobile.Action
{
    public partial class MyAccount : TALRORO.WindowsMobileLibrary.PhonePageBase
    {
        public MyAccount()
        {
            InitializeComponent();
            // The popup opened in GetCustomerInfo stays open through both requests and is closed
            // only by GetAccountComplete or by a failure branch.
            GetCustomerInfo();
        }

        /// <summary>
        /// 获取账户信息
        /// </summary>
        private void GetCustomerInfo()
        {
            WindowsMobile.SubModule.ProgressBarPopUpContext proContext = new SubModule.ProgressBarPopUpContext();
            PopBarOpen(proContext);
            apiUtil.APIGetCustomerInfo(GetInfoComplete);
        }

        /// <summary>
        /// 获取账户基本信息完毕
        /// </summary>
        /// <param name="fRet"></param>
        private void GetInfoComplete(FuncResult<bool> fRet)
        {
            if (fRet.Result)
            {
                this.Dispatcher.BeginInvoke(() =>
                {
                    CustomerDataPlace.DataContext = WellaNoSystem.Instance.Customer;
                    // The balance is requested directly rather than through GetAccountBalanceInfo,
                    // so no second popup is opened and the first one stays up until the balance
                    // callback closes it.
                    apiUtil.APIGetAccountBalanceInfo(true, GetAccountComplete);
                });
            }
            else
            {
                this.Dispatcher.BeginInvoke(() =>
                {
                    PopBarClose();
                    MessageBox.Show(fRet.Description);
                    // Status 1 marks the session as timed out. The key is added only when it is
                    // missing, because Add on an existing key throws.
                    if (fRet.status == 1)
                    {
                        if (!PhoneApplicationService.Current.State.ContainsKey("SessionTimeOut"))
                        {
                            PhoneApplicationService.Current.State.Add("SessionTimeOut", true);
                        }
                        // Goes back only when there is a previous page; otherwise the user stays
                        // here after dismissing the message.
                        if (this.NavigationService.CanGoBack)
                        {
                            this.NavigationService.GoBack();
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 获取账户余额
        /// </summary>
        private void GetAccountBalanceInfo()
        {
            // Opens its own popup, which GetAccountComplete closes on either outcome.
            WindowsMobile.SubModule.ProgressBarPopUpContext proContext = new SubModule.ProgressBarPopUpContext();
            PopBarOpen(proContext);

            apiUtil.APIGetAccountBalanceInfo(true, GetAccountComplete);
        }


        /// <summary>
        /// 获取账户余额完毕
        /// </summary>
        /// <param name="fRet"></param>
        private void GetAccountComplete(FuncResult<AccountBalance> fRet)
        {
            if (fRet.Result)
            {
                this.Dispatcher.BeginInvoke(() =>
                {
                    AccountBalanceDataPlace.DataContext = fRet.ObjValue;
                    PopBarClose();
                });
            }
            else
            {
                this.Dispatcher.BeginInvoke(() =>
                {
                    PopBarClose();
                    MessageBox.Show(fRet.Description);
                    // Same timeout handling as in GetInfoComplete: set the "SessionTimeOut" flag
                    // once, then go back if possible.
                    if (fRet.status == 1)
                    {
                        if (!PhoneApplicationService.Current.State.ContainsKey("SessionTimeOut"))
                        {
                            PhoneApplicationService.Current.State.Add("SessionTimeOut", true);
                        }
                        if (this.NavigationService.CanGoBack)
                        {
                            this.NavigationService.GoBack();
                        }
                    }
                });
            }
        }
    }
}
