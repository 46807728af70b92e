// Stand-ins for namespaces the app only imports (System.Windows.Ink, System.Windows.Documents, Microsoft.Phone.Info):
// one empty type each, named after a type of the real namespace, so that the `using` lines compile.
using System;

namespace System.Windows.Ink
{
    public sealed class DrawingAttributes
    {
    }
}

namespace System.Windows.Documents
{
    public abstract class Inline
    {
    }
}

namespace Microsoft.Phone.Info
{
    public static class DeviceStatus
    {
    }
}
