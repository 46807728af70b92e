// Stand-in for Windows Phone 8's Microsoft.Phone.Shell.SystemTray: the status bar's visibility, static and attached.
using System;
using System.Windows;

namespace Microsoft.Phone.Shell
{
    public static class SystemTray
    {
        static SystemTray()
        {
            IsVisible = true;
        }

        /// <summary>
        /// Here a separate value; the phone's applies to the shown page.
        /// </summary>
        public static bool IsVisible { get; set; }

        public static bool GetIsVisible(DependencyObject element)
        {
            object v = element.GetAttached("SystemTray.IsVisible");
            return v == null || (bool)v;
        }

        public static void SetIsVisible(DependencyObject element, bool isVisible)
        {
            element.SetAttached("SystemTray.IsVisible", isVisible);
        }
    }
}
