// Stand-in for XNA's Microsoft.Xna.Framework.FrameworkDispatcher (Windows Phone 8): nothing to pump here.
using System;

namespace Microsoft.Xna.Framework
{
    public static class FrameworkDispatcher
    {
        public static void Update()
        {
        }
    }
}
