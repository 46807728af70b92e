// Stand-in for the phone itself (the host's part, not a phone API): starts TALRORO.WindowsMobile.App as the phone does,
// pumps its UI dispatcher and runs the typed commands of a person (or a test) against the shown page.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using TALRORO.Common;
using TALRORO.WindowsMobile;

namespace PhoneHost
{
    public sealed class Phone
    {
        private readonly StringBuilder output = new StringBuilder();
        private readonly TextWriter echo;
        private readonly TextReader input;

        private Phone(TextWriter echo, TextReader input)
        {
            this.echo = echo;
            this.input = input;
            Answers = new Queue<string>();
            Quiet = TimeSpan.FromMilliseconds(300);
            MaxWait = TimeSpan.FromSeconds(15);
        }

        // answers for the phone's questions (message boxes, choosers), used before `input` is read
        public Queue<string> Answers { get; private set; }

        public App App { get; private set; }

        public Dispatcher Dispatcher { get; private set; }

        // after each command: pump until the UI queue stayed empty this long (and no HTTP request is open), at most MaxWait
        public TimeSpan Quiet { get; set; }

        public TimeSpan MaxWait { get; set; }

        public bool Ended { get; private set; }

        // the exception that ended the app, if one did
        public Exception Crash { get; private set; }

        // that exception with the stack trace it was first thrown with
        public string CrashText { get; private set; }

        public PhoneApplicationFrame Frame
        {
            get { return App.RootFrame; }
        }

        public PhoneApplicationPage Page
        {
            get { return Frame.Content as PhoneApplicationPage; }
        }

        // Starts the app as the phone does: a fresh UI dispatcher, new App(), lifetime services started, Launching,
        // then the manifest's start page. freshStore empties the isolated store (files and settings) first;
        // host sets WellaNoSystem.Instance.Host after the app read Setting.txt. echo/input: console mode.
        public static Phone Start(string host = null, bool freshStore = false, string culture = "en-US", TextWriter echo = null, TextReader input = null)
        {
            Phone phone = new Phone(echo, input);
            phone.Launch(host, freshStore, culture);
            return phone;
        }

        private void Launch(string host, bool freshStore, string culture)
        {
            if (freshStore)
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                    store.Remove();
            CultureInfo c = new CultureInfo(culture);
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = c;
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = c;
            HostIO.Print = Print;
            HostIO.Ask = Ask;
            CountedWebRequest.Register();
            lock (Popup.OpenPopups)
                Popup.OpenPopups.Clear();
            WellaNoSystem.Instance.SessionID = null;
            WellaNoSystem.Instance.Customer = null;
            Dispatcher = new Dispatcher();
            Dispatcher.UI = Dispatcher;
            Dispatcher.Crashed += (ex, text) =>
            {
                Crash = ex;
                CrashText = text;
                Print("[crash] " + ex.GetType().Name + ": " + ex.Message);
                Ended = true;
            };
            Dispatcher.Invoke(() =>
            {
                App = new App();
                if (host != null)
                    WellaNoSystem.Instance.Host = host;
                foreach (object o in App.ApplicationLifetimeObjects)
                    if (o is IApplicationService)
                        ((IApplicationService)o).StartService(new ApplicationServiceContext());
                PhoneApplicationService.Current.RaiseLaunching();
                App.RootFrame.Navigate(new Uri("/" + StartPage(), UriKind.Relative));
            });
            Settle();
        }

        // the NavigationPage of the manifest's DefaultTask
        private string StartPage()
        {
            using (Stream s = typeof(App).Assembly.GetManifestResourceStream("Properties/WMAppManifest.xml"))
                return XDocument.Load(s).Descendants("DefaultTask").First().Attribute("NavigationPage").Value.TrimStart('/');
        }

        public void Settle()
        {
            // The phone never waits like this: here each command only runs once the UI queue has
            // stayed empty and no loopback request is open, unless MaxWait runs out first.
            Dispatcher.Settle(Quiet, MaxWait, () => CountedWebRequest.Busy);
        }

        // pumps the UI dispatcher until the condition holds (true) or the timeout passes (false)
        public bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            return Dispatcher.RunUntil(condition, timeout);
        }

        private void Print(string line)
        {
            lock (output)
                output.AppendLine(line);
            if (echo != null)
                echo.WriteLine(line);
        }

        private string Ask(string question)
        {
            Print(question);
            string answer = null;
            lock (Answers)
                if (Answers.Count > 0)
                    answer = Answers.Dequeue();
            if (answer == null && input != null)
                answer = input.ReadLine();
            // A question nobody has answered gets an empty answer at once, where the phone would
            // wait for the person to tap or type.
            if (answer == null)
                answer = "";
            lock (output)
                output.AppendLine("> " + answer);
            return answer;
        }

        // everything printed since the last call
        public string TakeOutput()
        {
            lock (output)
            {
                string s = output.ToString();
                output.Clear();
                return s;
            }
        }

        // runs one command line with the answers for the questions it raises (unused ones are dropped) and returns all printed since the last call
        public string Run(string commandLine, params string[] answers)
        {
            lock (Answers)
                foreach (string a in answers)
                    Answers.Enqueue(a);
            if (Ended)
                Print("the app has ended");
            else
                Dispatcher.Invoke(() => Command(commandLine.Trim()));
            if (!Ended)
                Settle();
            lock (Answers)
                while (Answers.Count > 0)
                    Print("(unused answer: " + Answers.Dequeue() + ")");
            return TakeOutput();
        }

        private void Command(string line)
        {
            string[] w = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
                return;
            string rest = line.Length > w[0].Length ? line.Substring(w[0].Length + 1) : "";
            switch (w[0])
            {
                case "show":
                    Print(Screen.Describe(this));
                    return;
                case "type":
                    {
                        object e = Need(w, 2);
                        string text = w.Length > 2 ? w[2] : "";
                        if (e is TextBox)
                            ((TextBox)e).Text = text;
                        else if (e is PasswordBox)
                            ((PasswordBox)e).Password = text;
                        else
                            Print("cannot type into " + w[1]);
                        return;
                    }
                case "check":
                case "uncheck":
                    {
                        ToggleButton t = Need(w, 2) as ToggleButton;
                        if (t == null)
                            Print("not a check box: " + w[1]);
                        else
                            t.IsChecked = w[0] == "check";
                        return;
                    }
                case "tap":
                    Tap(Need(w, 2));
                    return;
                case "appbar":
                case "menu":
                    Bar(w[0] == "menu", Index(w, 1));
                    return;
                case "pick":
                case "hold":
                    {
                        ListBox list = Need(w, 3) as ListBox;
                        int i = Index(w, 2);
                        if (list == null || i < 0 || i >= list.Items.Count)
                        {
                            Print("no such list item: " + rest);
                            return;
                        }
                        if (w[0] == "pick")
                        {
                            list.SelectedIndex = i;
                            // Only a MouseLeftButtonUp is raised, on the item's container, and
                            // only after SelectedIndex is already set; a real tap also gives a
                            // MouseLeftButtonDown before it.
                            list.RaiseMouseLeftButtonUp(new MouseButtonEventArgs { OriginalSource = list.ContainerAt(i) });
                        }
                        else
                        {
                            // A hold raises only the listener's Hold event, at once, with no touch
                            // events before it and no wait for the time a finger must stay down.
                            GestureListener g = Listener(list.ContainerAt(i));
                            if (g == null)
                                Print("the item has no gesture listener");
                            else
                                g.RaiseHold();
                        }
                        return;
                    }
                case "pivot":
                    {
                        Selector s = Need(w, 3) as Selector;
                        int i = Index(w, 2);
                        if (s == null || i < 0 || i >= s.Items.Count)
                            Print("no such pivot item: " + rest);
                        else
                            s.SelectedIndex = i;
                        return;
                    }
                case "swipe":
                    {
                        UIElement e = Need(w, 3) as UIElement;
                        double dx;
                        if (e == null)
                            return;
                        // Only ManipulationCompleted is raised, with no ManipulationStarted or
                        // ManipulationDelta before it, and the swipe has no vertical part.
                        if (!double.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out dx))
                            Print("usage: swipe NAME DX");
                        else
                            e.RaiseManipulationCompleted(new ManipulationCompletedEventArgs(new Point(dx, 0)));
                        return;
                    }
                case "turn":
                    Page.Turn();
                    return;
                case "back":
                    if (!Frame.PressBack())
                        Close();
                    return;
                case "suspend":
                    // App, page and their data stay in memory here, so a later resume is always
                    // like a return from a dormant app and never like one from a tombstoned app.
                    if (Page != null)
                        Page.NavigatedFrom(new NavigationEventArgs(null, new Uri("app://external/"), NavigationMode.New));
                    PhoneApplicationService.Current.RaiseDeactivated();
                    Print("[suspended]");
                    return;
                case "resume":
                    PhoneApplicationService.Current.RaiseActivated();
                    if (Page != null)
                        Page.NavigatedTo(new NavigationEventArgs(Page, Page.Uri, NavigationMode.Back));
                    return;
                case "go":
                    Frame.Navigate(new Uri(rest, UriKind.RelativeOrAbsolute));
                    return;
                case "quit":
                    Close();
                    return;
                default:
                    Print("unknown command: " + w[0] + " (show, type, check, uncheck, tap, appbar, menu, pick, hold, pivot, swipe, turn, back, suspend, resume, go, quit)");
                    return;
            }
        }

        // the app ends: Closing, services stopped
        private void Close()
        {
            PhoneApplicationService.Current.RaiseClosing();
            foreach (object o in App.ApplicationLifetimeObjects)
                if (o is IApplicationService)
                    ((IApplicationService)o).StopService();
            Ended = true;
            Print("[app closed]");
        }

        private void Tap(object target)
        {
            // A button's tap goes straight to OnClick with no mouse events, unlike a finger on the
            // phone, and a disabled button prints (disabled) instead of ignoring the tap; other
            // elements get only a down and an up mouse event, with no Tap gesture event.
            if (target is ButtonBase)
            {
                ButtonBase b = (ButtonBase)target;
                if (b.IsEnabled)
                    b.OnClick();
                else
                    Print("(disabled)");
            }
            else if (target is UIElement)
            {
                ((UIElement)target).RaiseMouseLeftButtonDown(new MouseButtonEventArgs { OriginalSource = target });
                ((UIElement)target).RaiseMouseLeftButtonUp(new MouseButtonEventArgs { OriginalSource = target });
            }
        }

        private void Bar(bool menu, int i)
        {
            IApplicationBar bar = Page == null ? null : Page.ApplicationBar;
            IList items = bar == null ? null : menu ? bar.MenuItems : bar.Buttons;
            if (bar == null || !bar.IsVisible || (menu && !bar.IsMenuEnabled) || i < 0 || i >= items.Count)
                Print("no such " + (menu ? "menu item" : "app bar button") + " shown");
            else if (!((ApplicationBarMenuItem)items[i]).Tap())
                Print("(disabled)");
        }

        // the gesture listener of a list item (its template root or below)
        private static GestureListener Listener(DependencyObject d)
        {
            GestureListener g = GestureService.Find(d);
            foreach (DependencyObject c in System.Windows.Media.VisualTreeHelper.Children(d))
                if (g == null)
                    g = Listener(c);
            return g;
        }

        // the element named by the command's second word (w.Length >= count)
        private object Need(string[] w, int count)
        {
            if (w.Length < count)
            {
                Print("usage: " + w[0] + " NAME" + (count > 2 ? " ..." : ""));
                return null;
            }
            object e = Find(w[1]);
            if (e == null)
                Print("nothing named " + w[1] + " is shown");
            return e;
        }

        private static int Index(string[] w, int at)
        {
            int i;
            return w.Length > at && int.TryParse(w[at].Split(' ')[0], out i) ? i : -1;
        }

        // a shown (not collapsed) element by name: open popups first (the last opened on top), then the page
        public object Find(string name)
        {
            List<Popup> popups;
            lock (Popup.OpenPopups)
                popups = new List<Popup>(Popup.OpenPopups);
            popups.Reverse();
            foreach (Popup p in popups)
            {
                object o = Find(p, name);
                if (o != null)
                    return o;
            }
            return Page == null ? null : Find(Page, name);
        }

        private static object Find(DependencyObject d, string name)
        {
            FrameworkElement fe = d as FrameworkElement;
            if (fe != null && fe.Visibility == Visibility.Collapsed)
                return null;
            if (fe != null && fe.Name == name)
                return fe;
            foreach (DependencyObject c in System.Windows.Media.VisualTreeHelper.Children(d))
            {
                object o = Find(c, name);
                if (o != null)
                    return o;
            }
            return null;
        }
    }
}
