using System;
using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

using TALRORO.Common.DataAccess;
using TALRORO.Common;
using Zenvivan.Common.Util;
using System.Windows.Threading;
using Microsoft.Xna.Framework;
using TALRORO.Common.Util;

namespace TALRORO.WindowsMobile
{
    /// <summary>
    /// Provides application-specific behavior to supplement the default Application class.
    /// Functionality inclueds : 1. get the asp answer apper info 
    ///                          2. application lifecycle e.c
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Provide easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Constructor for the Application object.So the work transaction can start from the beginning
        /// </summary>
        public App()
        {
            // Global handler for uncaught exceptions. 
            UnhandledException += Application_UnhandledException;

            // Show graphics profiling information while debugging.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // Display the current frame rate counters.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
            }

            // Standard Silverlight initialization
            InitializeComponent();

            // Phone-specific initialization
            InitializePhoneApplication();
        }

        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // Restore the saved session from the phone state
            if (PhoneApplicationService.Current.State.ContainsKey("SessionID"))
            {
                // Application_Deactivated writes all four keys in one step, so finding SessionID
                // means the others were saved with it. ToString throws if one is missing.
                WellaNoSystem.Instance.SessionID = PhoneApplicationService.Current.State["SessionID"].ToString();
                WellaNoSystem.Instance.RefID = PhoneApplicationService.Current.State["RefID"].ToString();
                WellaNoSystem.Instance.SrcID = PhoneApplicationService.Current.State["SrcID"].ToString();
                // The "as" cast leaves Customer null if the stored object is not a Customers.
                WellaNoSystem.Instance.Customer = PhoneApplicationService.Current.State["Cust"] as Customers;
            }


        }


        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            // State is saved only when all four session values are set. Otherwise nothing is
            // written, and keys from an earlier deactivation stay in State.
            if (!String.IsNullOrEmpty(WellaNoSystem.Instance.SessionID) && !String.IsNullOrEmpty(WellaNoSystem.Instance.RefID) && !String.IsNullOrEmpty(WellaNoSystem.Instance.SrcID) && WellaNoSystem.Instance.Customer != null)
            {
                PhoneApplicationService.Current.State["SessionID"] = WellaNoSystem.Instance.SessionID;
                PhoneApplicationService.Current.State["RefID"] = WellaNoSystem.Instance.RefID;
                PhoneApplicationService.Current.State["SrcID"] = WellaNoSystem.Instance.SrcID;
                PhoneApplicationService.Current.State["Cust"] = WellaNoSystem.Instance.Customer;
            }
        }

        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            // The exception is rethrown rather than marked handled, so a failed navigation is not
            // silently ignored.
            throw e.Exception;
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // The exception is rethrown and e.Handled is left false, so the error is not swallowed
            // here.
            throw e.ExceptionObject;
        }

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        /// <summary>
        /// Runs once from the constructor. The guard below makes later calls return without
        /// creating a second frame.
        /// </summary>
        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new TransitionFrame();
            // RootVisual is set only when the first navigation completes, so the splash screen
            // stays up until there is a page to render.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // Ensure we don't initialize again
            phoneApplicationInitialized = true;

            // Adding functionality to update our logic in an async dispatcher
            ApplicationLifetimeObjects.Add(new XNAAsyncDispatcher(TimeSpan.FromMilliseconds(50)));

            // Get Customer Language
            WellaNoSystem.Instance.Language = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName; //----en

            // Language is set before StartApp runs. Host is read only after StartApp returns.
            WellaNoSystem.Instance.StartApp();

            // Get File Manager Web URL
            WellaNoSystem.Instance.Host = DictUtil.GetValue("host");
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }
    }

#region <dispatcher>

    /// <summary>
    /// DispatcherTimer based async dispatcher
    /// Each details used also in the XNA part framedispatcher
    /// </summary>
    public class XNAAsyncDispatcher : IApplicationService
    {
        /// <summary>
        /// XNA framework APIs used from a Silverlight app need FrameworkDispatcher.Update to be
        /// called regularly. This timer does that on the UI thread.
        /// </summary>
        DispatcherTimer frameworkDispatcherTimer;

        /// <summary>
        /// Constructor for dispatch user the device timer
        /// </summary>
        /// <param name="dispatchInterval"></param>
        public XNAAsyncDispatcher(TimeSpan dispatchInterval)
        {
            frameworkDispatcherTimer = new DispatcherTimer();
            frameworkDispatcherTimer.Tick += new EventHandler(frameworkDispatcherTimer_Tick);
            // At the 50 ms interval used by App, Update runs about 20 times per second.
            frameworkDispatcherTimer.Interval = dispatchInterval;
        }

        /// <summary>
        /// The application starts this service as a lifetime object, so updates run only while the
        /// app is running.
        /// </summary>
        void IApplicationService.StartService(ApplicationServiceContext context)
        {
            frameworkDispatcherTimer.Start();
        }

        /// <summary>
        /// Stopping the timer halts the Update calls until the service is started again.
        /// </summary>
        void IApplicationService.StopService()
        {
            frameworkDispatcherTimer.Stop();
        }

        private void frameworkDispatcherTimer_Tick(object sender, EventArgs e)
        {
            FrameworkDispatcher.Update();
        }
    }

#endregion</dispatcher>

}
