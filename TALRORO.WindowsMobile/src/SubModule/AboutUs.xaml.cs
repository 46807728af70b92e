/*
 * Sets up the about page's link button and media launcher. At construction the link gets either
 * the plain host URL from the dictionary or an autologon URL that carries the current session ID.
 * Tapping the phone number plays media from a URL built from dictionary keys. The border handlers
 * dim a pressed border and restore it on leave.
 */
using Microsoft.Phone.Tasks;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using TALRORO.WindowsMobileLibrary;
using TALRORO.WindowsMobile.Action;
using TALRORO.Common;
using Zenvivan.Common.Util;

namespace TALRORO.WindowsMobile.SubModule
{
    /// <summary>
    /// Show the company Aboutus Information
    /// </summary>
    public partial class AboutUs : ControlBase
    {
        /// <summary>
        ///The  company Aboutus information show initional
        /// </summary>
        public AboutUs()
        {
            InitializeComponent();
            // The URL is read once here, so a later login or logout does not change the link.
            Link.NavigateUri = new Uri(TheLinkBtnURL());
            Link.TargetName = "_blank";
        }

        public void PhoneNum_Click(object sender, RoutedEventArgs e)
        {
            string phoneURL = "http://" + DictUtil.GetValue("host") + DictUtil.GetValue("mediaUrl");
            MediaPlayerLauncher mediaPlayer = new MediaPlayerLauncher();
            mediaPlayer.Controls = MediaPlaybackControls.All;
            mediaPlayer.Location = MediaLocationType.None;
            mediaPlayer.Media = new Uri(phoneURL, UriKind.Absolute);
            mediaPlayer.Show();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (sender as Border).Opacity = 0.5;
        }

        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as Border).Opacity = 1;
        }
        //要求未登录的情况下显示默认登录页面，登录后就显示进行自动登录的链接
        private String TheLinkBtnURL()
        {
            String theLinkBtnURL = "http://"+DictUtil.GetValue("host") ;
            // Only a null SessionID keeps the plain http link. WellaNoSystem.Instance.Host is set
            // in App from the same "host" key.
            if (WellaNoSystem.Instance.SessionID != null)
            {
                theLinkBtnURL = "https://" + WellaNoSystem.Instance.Host + "/api/secure/autologon.aspx?sesID=" + WellaNoSystem.Instance.SessionID;
            }
            return theLinkBtnURL;
        }

    }
}
