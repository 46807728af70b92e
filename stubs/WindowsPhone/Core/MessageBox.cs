// Stand-in for Silverlight's System.Windows.MessageBox, MessageBoxButton and MessageBoxResult (Windows Phone 8).
// The box is printed; an OK/Cancel question is answered by the person at the host.
using System;

namespace System.Windows
{
    public enum MessageBoxButton
    {
        OK = 0,
        OKCancel = 1
    }

    public enum MessageBoxResult
    {
        None = 0,
        OK = 1,
        Cancel = 2
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            HostIO.Print("[MessageBox] " + messageBoxText);
            return MessageBoxResult.OK;
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            HostIO.Print("[MessageBox] " + caption + ": " + messageBoxText);
            if (button != MessageBoxButton.OKCancel)
            {
                return MessageBoxResult.OK;
            }
            string answer = HostIO.Ask("[MessageBox] ok / cancel?");
            return string.Equals((answer ?? "").Trim(), "ok", StringComparison.OrdinalIgnoreCase) ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }
}
