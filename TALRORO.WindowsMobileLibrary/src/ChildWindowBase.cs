/*
 * Defines a base class deriving from ChildWindow whose constructor adds no behavior.
 */
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using TALRORO.Common;

namespace TALRORO.WindowsMobileLibrary
{
    public class ChildWindowBase : ChildWindow
    {
        public ChildWindowBase()
        {
          
        }
    }
}
