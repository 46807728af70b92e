/*
 * A child window built on ChildWindowBase whose code here only loads its XAML layout in the
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace TALRORO.WindowsMobile.SubModule
{
    public partial class PopMenu : TALRORO.WindowsMobileLibrary.ChildWindowBase
    {
        #region 构造方法
        public PopMenu()
        {
            InitializeComponent();
        }
        #endregion
    }
}
