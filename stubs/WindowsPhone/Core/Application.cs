// Stand-in for Silverlight's System.Windows.Application (Windows Phone 8): the current app, its root visual,
// resources, lifetime objects, unhandled exceptions, resource streams and LoadComponent (the XAML reader).
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Interop;
using System.Windows.Resources;
using System.Windows.Xaml;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
            Resources = new ResourceDictionary();
            ApplicationLifetimeObjects = new List<object>();
            Host = new SilverlightHost();
        }

        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }

        public ResourceDictionary Resources { get; set; }

        public SilverlightHost Host { get; private set; }

        public IList ApplicationLifetimeObjects { get; private set; }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        // an exception no handler caught: true when the app's handler marked it handled
        internal bool RaiseUnhandledException(Exception ex)
        {
            ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs(ex);
            if (UnhandledException != null)
                UnhandledException(this, e);
            return e.Handled;
        }

        // "/Assembly;component/path" (or "/path" in the app's assembly) → the embedded resource named "path"
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            string s = uriResource.OriginalString;
            int q = s.IndexOf('?');
            if (q >= 0)
                s = s.Substring(0, q);
            s = s.TrimStart('/');
            Assembly asm;
            int i = s.IndexOf(";component/", StringComparison.OrdinalIgnoreCase);
            if (i >= 0)
            {
                asm = FindAssembly(s.Substring(0, i));
                s = s.Substring(i + ";component/".Length);
            }
            else
                asm = Current == null ? null : Current.GetType().Assembly;
            // Silverlight reads a component's resources from the assembly's .g.resources set. This
            // stub opens a manifest resource named exactly by the remaining path, so a path with
            // different casing or separators gives null. The returned info also carries a null
            // ContentType.
            Stream stream = asm == null ? null : asm.GetManifestResourceStream(s);
            return stream == null ? null : new StreamResourceInfo(stream, null);
        }

        // builds the XAML's tree on the given (already created) root object
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            StreamResourceInfo info = GetResourceStream(resourceLocator);
            if (info == null)
                throw new IOException("XAML resource not found: " + resourceLocator.OriginalString);
            using (info.Stream)
                XamlContext.Load(component, info.Stream);
        }

        internal static Assembly FindAssembly(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                if (a.GetName().Name == name)
                    return a;
            try
            {
                return Assembly.Load(new AssemblyName(name));
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex)
        {
            ExceptionObject = ex;
        }

        public Exception ExceptionObject { get; private set; }

        public bool Handled { get; set; }
    }

    public interface IApplicationService
    {
        void StartService(ApplicationServiceContext context);

        void StopService();
    }

    /// <summary>
    /// Silverlight's ApplicationServiceContext carries ApplicationInitParams, but this stub's
    /// context is empty, so a service's StartService gets no init parameters.
    /// </summary>
    public class ApplicationServiceContext
    {
    }
}

namespace System.Windows.Interop
{
    // Stand-in for Silverlight's SilverlightHost/Settings: only the frame-rate counter switch.
    public class SilverlightHost
    {
        public SilverlightHost()
        {
            Settings = new Settings();
        }

        public Settings Settings { get; private set; }
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}

namespace System.Windows.Resources
{
    // Stand-in for Silverlight's System.Windows.Resources.StreamResourceInfo.
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream, string contentType)
        {
            Stream = stream;
            ContentType = contentType;
        }

        public Stream Stream { get; private set; }

        public string ContentType { get; private set; }
    }
}
