/*
 * Code-behind for the EmptyMode control, which only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using TALRORO.WindowsMobileLibrary;
using TALRORO.WindowsMobile.Resource;

namespace TALRORO.WindowsMobile.SubModule
{
    public partial class EmptyMode : ControlBase
    {
        public EmptyMode()
        {
            InitializeComponent();
        }
    }
}
