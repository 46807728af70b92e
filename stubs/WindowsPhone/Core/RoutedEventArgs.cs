// Stand-in for Silverlight's System.Windows.RoutedEventArgs and RoutedEventHandler (Windows Phone 8).
namespace System.Windows
{
    public class RoutedEventArgs : EventArgs
    {
        public object OriginalSource { get; internal set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
}
