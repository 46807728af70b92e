using System.IO.IsolatedStorage;
using Microsoft.Phone.Shell;
using PhoneHost;
using TALRORO.Common;
using TALRORO.WindowsMobile.Resource;
using Xunit;
using Zenvivan.Common.Util;

namespace TALRORO.Tests
{
    // Account and session jobs: log on, remember me, sign up, links, exit, log off, forget me,
    // session timeout, my account, suspend/resume.
    public class AccountJobTests : AppJobTest
    {
        /// <summary>
        /// the store the app keeps the remembered account in, under the keys "name" and "password"
        /// </summary>
        private static IsolatedStorageSettings Settings
        {
            get { return IsolatedStorageSettings.ApplicationSettings; }
        }

        // acc1 (password pw) with a folder or file on the server
        private void Seed(string path, byte[] content = null)
        {
            Server.AddUser("acc1", "pw");
            Server.Put("acc1", path, content);
        }

        // what the server answers to a call (made beside the app)
        private string Get(string pathAndQuery)
        {
            // a separate client, so the call never touches the app's WellaNoSystem session
            using (HttpClient c = new HttpClient())
                return c.GetStringAsync("http://" + Server.Host + pathAndQuery).Result;
        }

        [Fact]
        public void LogOnListsTheRoot()
        {
            Seed("\\Docs");
            LogOn("acc1");
            Assert.Equal("FolderFileList", PageName);
            string shown = Run("show");
            // the root folder is shown as a single backslash in quotes
            Assert.Contains("txtFolderPosition: \"\\\"", shown);
            Assert.Contains("[0] Docs", shown);
        }

        [Theory]
        [InlineData("", "pw", "logonnameNull")]
        [InlineData("acc1", "", "logonpasswordNull")]
        public void LogOnWithAnEmptyFieldSendsNothing(string name, string password, string key)
        {
            Server.AddUser("acc1", "pw");
            Run("type txtName " + name);
            Run("type txtPassword " + password);
            // the tap prints only the message box, so any server call or other output would fail
            // the equality; no session shows no logon took place
            Assert.Equal(Box(AppResource.ResourceManager.GetString(key)), Run("tap btnLogon").Trim());
            Assert.Null(WellaNoSystem.Instance.SessionID);
        }

        [Fact]
        public void WrongPasswordShowsLogonFailedAndStays()
        {
            Server.AddUser("acc1", "pw");
            Assert.Contains(Box(DictUtil.GetResource("API.LogonFailed")), LogOn("acc1", "bad"));
            Assert.Equal("Logon", PageName);
        }

        [Fact]
        public void RememberMeLogsOnAtNextStartAndUncheckedForgets()
        {
            Seed("\\Docs");
            Run("check RememberName");
            LogOn("acc1");
            Assert.Equal("acc1", Settings["name"]);
            // the password is kept, but never as the typed text
            Assert.NotEqual("pw", Settings["password"]);
            Run("quit");
            // a new start with the remembered account goes straight to the folder list without the
            // Logon page
            Phone second = Phone.Start(Server.Host);
            Assert.Equal("FolderFileList", second.Page.GetType().Name);
            // "ok" answers the confirmation; the Logon page then comes up with the remembered name
            // filled in
            second.Run("menu 1", "ok");
            Assert.Contains("txtName: \"acc1\"", second.Run("show"));
            second.Run("uncheck RememberName");
            second.Run("tap btnLogon");
            // logging on with RememberName unchecked removes both keys
            Assert.False(Settings.Contains("name") || Settings.Contains("password"));
            second.Run("quit");
        }

        [Fact]
        public void SignUpCreatesTheAccountAndATakenNameIsRefused()
        {
            Run("type txtRegName acc2");
            Run("type txtRegEmailAddress acc2@example.com");
            Run("type txtPass p1");
            Run("type txtConfPass p1");
            // a successful sign-up answers with the API.NotLogOn message; the same name a second
            // time is refused
            Assert.Contains(Box(DictUtil.GetResource("API.NotLogOn")), Run("tap btnSignUp"));
            Assert.Equal("acc2@example.com", Server.Server.Store.Find("acc2").Email);
            Assert.Contains(Box(DictUtil.GetResource("API.SigUp_ExitName")), Run("tap btnSignUp"));
        }

        [Theory]
        [InlineData("", "", "", "", "NullForUserName")]
        [InlineData("a-b", "", "", "", "InvalidCreatName")]
        [InlineData("acc3", "", "", "", "NullForEmail")]
        [InlineData("acc3", "nomail", "", "", "InvalidEmailAddress")]
        [InlineData("acc3", "x@wellano.example", "", "", "UseTALROROEmail")]
        [InlineData("acc3", "a@example.com", "", "", "NullForPassword")]
        [InlineData("acc3", "a@example.com", "p1", "", "NullForConfirmPassword")]
        [InlineData("acc3", "a@example.com", "p1", "p2", "DifferentPassword")]
        public void SignUpChecksShowTheirMessage(string name, string email, string pass, string conf, string key)
        {
            // each row fills the fields up to the one that fails, so the checks run in field order
            // and only the first failing one is shown
            Run("type txtRegName " + name);
            Run("type txtRegEmailAddress " + email);
            Run("type txtPass " + pass);
            Run("type txtConfPass " + conf);
            Assert.Equal(Box(AppResource.ResourceManager.GetString(key)), Run("tap btnSignUp").Trim());
            // no account is made, even for a name that passed its own check
            Assert.Null(Server.Server.Store.Find(name));
        }

        [Fact]
        public void ForgotPasswordOpensTheSite()
        {
            Assert.Contains("[WebBrowser] https://" + DictUtil.GetValue("host") + "/account/forgotpassword.aspx", Run("tap ForGotLink"));
        }

        [Fact]
        public void AboutOpensTheSiteAndTheMedia()
        {
            Run("pivot UserAcitonPlace 2");
            // the "\n" pins the link to the bare host with nothing after it; "\r" is dropped so
            // line endings don't matter
            Assert.Contains("[WebBrowser] http://" + DictUtil.GetValue("host") + "\n", Run("tap Link").Replace("\r", ""));
            Assert.Contains("[MediaPlayer] http://" + DictUtil.GetValue("host") + "/media/introduction.mp3", Run("tap PhoneNum"));
        }

        [Fact]
        public void BackOnLogOnAsksToExit()
        {
            // "cancel" answers the exit prompt and the app keeps running
            Run("back", "cancel");
            Assert.False(Phone.Ended);
            Assert.Contains("[app closed]", Run("back", "ok"));
            Assert.True(Phone.Ended);
        }

        [Fact]
        public void LogOffClosesTheSessionAndReopensTheFolder()
        {
            Seed("\\Docs\\Sub");
            LogOn("acc1");
            // opens Docs, the first entry, so the app's position becomes \Docs
            Run("pick FolderFileListView 0");
            string session = WellaNoSystem.Instance.SessionID;
            Run("menu 1", "ok");
            Assert.Equal("Logon", PageName);
            // status 1 means the server no longer knows the old session
            Assert.Contains("RETURN_STATUS=1", Get("/API/secure/CustomerInfo.aspx?sesID=" + session));
            // after logging on again the app returns to \Docs rather than the root
            string shown = LogOn("acc1") + Run("show");
            Assert.Contains("txtFolderPosition: \"\\Docs\"", shown);
            Assert.Contains("[0] Sub", shown);
        }

        [Fact]
        public void ForgetMeDropsTheRememberedAccount()
        {
            Seed("\\Docs");
            Run("check RememberName");
            LogOn("acc1");
            // menu item 2 drops the remembered account
            Run("menu 2", "ok");
            Assert.Equal("Logon", PageName);
            Assert.False(Settings.Contains("name") || Settings.Contains("password"));
            Assert.Contains("txtName: \"\"", Run("show"));
            Assert.Null(WellaNoSystem.Instance.SessionID);
        }

        [Fact]
        public void SessionTimeoutGoesBackToLogOn()
        {
            Seed("\\Docs");
            LogOn("acc1");
            // ends the session on the server behind the app, so its next call is answered "not
            // logged on"
            Get("/API/Secure/APILogon.aspx?Logoff=true&sesID=" + WellaNoSystem.Instance.SessionID);
            Assert.Contains(Box(DictUtil.GetResource("API.NotLogOn")), Run("appbar 0"));
            Assert.Equal("Logon", PageName);
            Assert.Null(WellaNoSystem.Instance.SessionID);
        }

        [Fact]
        public void MyAccountShowsCustomerAndBalance()
        {
            // 2048 bytes, which My Account shows as "2 KB"
            Seed("\\a.txt", new byte[2048]);
            LogOn("acc1");
            Run("menu 0");
            string shown = Run("show");
            Assert.Equal("MyAccount", PageName);
            foreach (string s in new[] { "\"acc1\"", "\"acc1@test.example\"", "\"Free User\"", "\"$0.00\"", "\"2 KB\"", "\"2 GB\"" })
                Assert.Contains(s, shown);
            Assert.Contains("[WebBrowser] https://" + WellaNoSystem.Instance.Host + "/api/secure/autologon.aspx?sesID=" + WellaNoSystem.Instance.SessionID, Run("tap Link"));
        }

        [Fact]
        public void SuspendSavesAndResumeRestoresTheSession()
        {
            Seed("\\Docs");
            LogOn("acc1");
            string session = WellaNoSystem.Instance.SessionID;
            Run("suspend");
            // suspending stores the session id in the phone's State
            Assert.Equal(session, PhoneApplicationService.Current.State["SessionID"]);
            // tombstoned: the process's values are gone
            WellaNoSystem.Instance.SessionID = null;
            WellaNoSystem.Instance.Customer = null;
            // resume rebuilds the session and customer from State and lists the folder again
            string shown = Run("resume") + Run("show");
            Assert.Equal(session, WellaNoSystem.Instance.SessionID);
            Assert.Equal("acc1", WellaNoSystem.Instance.Customer.Username);
            Assert.Contains("[0] Docs", shown);
        }
    }
}
