// Stand-in for Windows Phone 8's Microsoft.Phone.Shell.PhoneApplicationService and its lifecycle event args.
// The host raises the lifecycle events through the Raise* methods (start, suspend/resume, quit).
using System;
using System.Collections.Generic;
using System.Windows;

namespace Microsoft.Phone.Shell
{
    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public class PhoneApplicationService : IApplicationService
    {
        private static PhoneApplicationService current;

        public PhoneApplicationService()
        {
            State = new Dictionary<string, object>();
            current = this;
        }

        // the one App.xaml creates, or one made on first access
        public static PhoneApplicationService Current
        {
            get { return current ?? new PhoneApplicationService(); }
        }

        public IDictionary<string, object> State { get; private set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        public void StartService(ApplicationServiceContext context)
        {
        }

        public void StopService()
        {
        }

        // host hooks: the phone starts, suspends, resumes or ends the app
        public void RaiseLaunching()
        {
            Launching?.Invoke(this, new LaunchingEventArgs());
        }

        public void RaiseActivated()
        {
            Activated?.Invoke(this, new ActivatedEventArgs());
        }

        public void RaiseDeactivated()
        {
            Deactivated?.Invoke(this, new DeactivatedEventArgs());
        }

        public void RaiseClosing()
        {
            Closing?.Invoke(this, new ClosingEventArgs());
        }
    }
}
