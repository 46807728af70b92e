// Stand-in for Silverlight's System.Windows.Input (Windows Phone 8): mouse and manipulation event args, InputScope.
using System.Collections.Generic;

namespace System.Windows.Input
{
    public class MouseEventArgs : RoutedEventArgs
    {
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
    }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public sealed class ManipulationDelta
    {
        public Point Translation { get; internal set; }
    }

    public sealed class ManipulationCompletedEventArgs : RoutedEventArgs
    {
        public ManipulationCompletedEventArgs(Point translation)
        {
            TotalManipulation = new ManipulationDelta { Translation = translation };
        }

        public ManipulationDelta TotalManipulation { get; private set; }
    }

    public enum InputScopeNameValue
    {
        Default,
        Url,
        EmailNameOrAddress,
        Number,
        TelephoneNumber,
        Text
    }

    public sealed class InputScopeName
    {
        public InputScopeNameValue NameValue { get; set; }
    }

    public sealed class InputScope
    {
        public InputScope()
        {
            Names = new List<InputScopeName>();
        }

        public List<InputScopeName> Names { get; private set; }

        // XAML: InputScope="EmailNameOrAddress"
        internal static InputScope Parse(string s)
        {
            InputScope scope = new InputScope();
            // Any name other than the six in this enum, such as Search or Chat, which the phone
            // accepts, makes Enum.Parse throw an ArgumentException.
            scope.Names.Add(new InputScopeName { NameValue = (InputScopeNameValue)Enum.Parse(typeof(InputScopeNameValue), s) });
            return scope;
        }
    }
}
