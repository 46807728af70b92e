// Stand-in for Windows Phone 8's Microsoft.Phone.Tasks choosers: TaskResult, TaskEventArgs, PhotoResult,
// CameraCaptureTask and PhotoChooserTask. The host names an image file ("" cancels); the app is left and comes back
// as on the phone (AppCover, which the launchers share), and Completed arrives through the UI dispatcher.
using System;
using System.IO;
using System.Windows;
using System.Windows.Navigation;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult
    {
        None = 0,
        OK = 1,
        Cancel = 2
    }

    public class TaskEventArgs : EventArgs
    {
        public TaskEventArgs(TaskResult taskResult)
        {
            TaskResult = taskResult;
        }

        public TaskResult TaskResult { get; private set; }
    }

    public class PhotoResult : TaskEventArgs
    {
        public PhotoResult(TaskResult taskResult) : base(taskResult)
        {
        }

        public string OriginalFileName { get; internal set; }
        public Stream ChosenPhoto { get; internal set; }
    }

    // a task covers the app: the page is left and the app deactivated; the task runs; on return the app is activated,
    // back runs, then the page is shown again (all on the UI dispatcher)
    internal static class AppCover
    {
        internal static void Run(Action task = null, Action back = null)
        {
            Dispatcher.UI.BeginInvoke(() =>
            {
                PhoneApplicationFrame frame = Application.Current == null ? null : Application.Current.RootVisual as PhoneApplicationFrame;
                PhoneApplicationPage page = frame == null ? null : frame.Content as PhoneApplicationPage;
                if (page != null)
                {
                    page.NavigatedFrom(new NavigationEventArgs(null, new Uri("app://external/"), NavigationMode.New));
                }
                PhoneApplicationService.Current.RaiseDeactivated();
                task?.Invoke();
                PhoneApplicationService.Current.RaiseActivated();
                back?.Invoke();
                if (page != null)
                {
                    page.NavigatedTo(new NavigationEventArgs(page, page.Uri, NavigationMode.Back));
                }
            });
        }
    }

    public abstract class ChooserBase<TTaskEventArgs> where TTaskEventArgs : TaskEventArgs
    {
        public event EventHandler<TTaskEventArgs> Completed;

        public abstract void Show();

        // after the caller returns the chooser covers the app; on return Completed is raised before the page is shown again
        internal void Run(Func<TTaskEventArgs> choose)
        {
            TTaskEventArgs e = null;
            AppCover.Run(() => e = choose(), () => Completed?.Invoke(this, e));
        }

        internal static PhotoResult AskPhoto(string what)
        {
            string path = (HostIO.Ask("[" + what + "] image file path (empty = cancel)?") ?? "").Trim();
            if (path.Length > 0 && File.Exists(path))
            {
                return new PhotoResult(TaskResult.OK) { OriginalFileName = path, ChosenPhoto = new MemoryStream(File.ReadAllBytes(path)) };
            }
            if (path.Length > 0)
            {
                HostIO.Print("[" + what + "] no such file: " + path);
            }
            return new PhotoResult(TaskResult.Cancel);
        }
    }

    public sealed class CameraCaptureTask : ChooserBase<PhotoResult>
    {
        public override void Show()
        {
            Run(() => AskPhoto("Camera"));
        }
    }

    public sealed class PhotoChooserTask : ChooserBase<PhotoResult>
    {
        public override void Show()
        {
            Run(() => AskPhoto("PhotoChooser"));
        }
    }
}
