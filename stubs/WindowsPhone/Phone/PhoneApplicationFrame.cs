// Stand-in for Windows Phone 8's Microsoft.Phone.Controls.PhoneApplicationFrame and the toolkit's TransitionFrame:
// the journal. Navigate("/Action/X.xaml?k=v") makes the x:Class of that embedded XAML; navigations run later on the
// dispatcher; pages on the back stack are kept and shown again by GoBack.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationFrame : ContentControl
    {
        internal readonly List<PhoneApplicationPage> BackStack = new List<PhoneApplicationPage>();
        private readonly NavigationService service;

        public PhoneApplicationFrame()
        {
            service = new NavigationService(this);
        }

        public bool CanGoBack
        {
            get { return BackStack.Count > 0; }
        }

        public event NavigatedEventHandler Navigated;

        public event NavigationFailedEventHandler NavigationFailed;

        public bool Navigate(Uri source)
        {
            Dispatcher.BeginInvoke(() => NavigateNow(source));
            return true;
        }

        public void GoBack()
        {
            if (!CanGoBack)
                throw new InvalidOperationException("Cannot go back when CanGoBack is false.");
            Dispatcher.BeginInvoke(GoBackNow);
        }

        private void NavigateNow(Uri uri)
        {
            PhoneApplicationPage old = Content as PhoneApplicationPage;
            if (old != null)
            {
                NavigatingCancelEventArgs e = new NavigatingCancelEventArgs(uri, NavigationMode.New);
                old.NavigatingFrom(e);
                if (e.Cancel)
                    return;
            }
            PhoneApplicationPage page;
            try
            {
                page = CreatePage(uri);
            }
            catch (Exception ex)
            {
                if (ex is TargetInvocationException && ex.InnerException != null)
                    ex = ex.InnerException;
                NavigationFailedEventArgs f = new NavigationFailedEventArgs(uri, ex);
                if (NavigationFailed != null)
                    NavigationFailed(this, f);
                if (!f.Handled)
                    ExceptionDispatchInfo.Capture(ex).Throw();
                return;
            }
            if (old != null)
                BackStack.Add(old);
            Show(old, page, NavigationMode.New);
        }

        private void GoBackNow()
        {
            if (BackStack.Count == 0)
                return;
            PhoneApplicationPage old = Content as PhoneApplicationPage;
            PhoneApplicationPage page = BackStack[BackStack.Count - 1];
            if (old != null)
            {
                NavigatingCancelEventArgs e = new NavigatingCancelEventArgs(page.Uri, NavigationMode.Back);
                old.NavigatingFrom(e);
                if (e.Cancel)
                    return;
            }
            BackStack.RemoveAt(BackStack.Count - 1);
            Show(old, page, NavigationMode.Back);
        }

        private void Show(PhoneApplicationPage old, PhoneApplicationPage page, NavigationMode mode)
        {
            Content = page;
            NavigationEventArgs e = new NavigationEventArgs(page, page.Uri, mode);
            if (old != null)
                old.NavigatedFrom(e);
            if (Navigated != null)
                Navigated(this, e);
            page.NavigatedTo(e);
        }

        // "/Action/X.xaml?k=v": the embedded "Action/X.xaml" names the class to make
        private PhoneApplicationPage CreatePage(Uri uri)
        {
            string s = uri.OriginalString;
            int q = s.IndexOf('?');
            string path = (q < 0 ? s : s.Substring(0, q)).TrimStart('/');
            Dictionary<string, string> query = new Dictionary<string, string>();
            if (q >= 0)
                foreach (string pair in s.Substring(q + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = pair.IndexOf('=');
                    string key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                    query[key] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
                }
            int c = path.IndexOf(";component/", StringComparison.OrdinalIgnoreCase);
            // The assembly name before ";component/" is dropped, and the path is then looked for
            // in the application's assembly and every loaded one; Silverlight loads it from the
            // named assembly only.
            if (c >= 0)
                path = path.Substring(c + ";component/".Length);
            List<Assembly> assemblies = new List<Assembly>();
            if (Application.Current != null)
                assemblies.Add(Application.Current.GetType().Assembly);
            assemblies.AddRange(AppDomain.CurrentDomain.GetAssemblies());
            foreach (Assembly a in assemblies)
            {
                if (a.IsDynamic)
                    continue;
                using (Stream xaml = a.GetManifestResourceStream(path))
                {
                    if (xaml == null)
                        continue;
                    string cls = null;
                    using (XmlReader r = XmlReader.Create(xaml))
                        if (r.MoveToContent() == XmlNodeType.Element)
                            cls = r.GetAttribute("Class", "http://schemas.microsoft.com/winfx/2006/xaml");
                    Type type = cls == null ? null : a.GetType(cls);
                    if (type == null)
                        throw new InvalidOperationException("No page class for " + path);
                    PhoneApplicationPage page = (PhoneApplicationPage)Activator.CreateInstance(type);
                    page.Uri = uri;
                    page.NavigationService = service;
                    page.NavigationContext = new NavigationContext(query);
                    return page;
                }
            }
            throw new InvalidOperationException("No XAML resource for " + uri.OriginalString);
        }

        // the hardware Back key: false when nothing handled it and the app ends
        internal bool PressBack()
        {
            PhoneApplicationPage page = Content as PhoneApplicationPage;
            System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
            if (page != null)
                page.PressBack(e);
            if (e.Cancel)
                return true;
            if (!CanGoBack)
                return false;
            GoBack();
            return true;
        }
    }

    /// <summary>
    /// Plays no page transition and acts as PhoneApplicationFrame does; the toolkit's
    /// TransitionFrame animates each page change.
    /// </summary>
    public class TransitionFrame : PhoneApplicationFrame
    {
    }
}
