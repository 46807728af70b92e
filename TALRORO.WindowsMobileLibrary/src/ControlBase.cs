/*
 * Supplies a base user control that lazily creates an APIUtil, exposes the current customer from
 * the WellaNoSystem singleton, and shows another ControlBase in a Popup. Opening closes any popup
 * already in pop and hides the hosting page's application bar, and closing shows the bar again.
 */
using TALRORO.Common;
using TALRORO.Common.API;
using TALRORO.Common.DataAccess;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace TALRORO.WindowsMobileLibrary
{
    public class ControlBase : UserControl
    {
        #region API Util

        private APIUtil m_apiUtil;

        /// <summary>
        /// Created on the first read and reused for the life of this control.
        /// </summary>
        protected APIUtil apiUtil
        {
            get
            {
                if (m_apiUtil == null)
                {
                    m_apiUtil = new APIUtil();
                }
                return m_apiUtil;
            }
        }

        #endregion
       
        #region my MY Methods
        public Popup pop;//调用Popbar

        public void PopBarOpen(ControlBase ThisPopBar)
        {
            if (pop != null)
                pop.IsOpen = false;
            pop = new Popup();
            pop.Child = ThisPopBar;
            pop.IsOpen = true;
            // Requires the exact nesting StackPanel, ScrollViewer, Grid, Grid, then PhonePageBase;
            // a mismatch at any step makes an as-cast yield null, and the next Parent access then
            // throws.
            if ((((((this.Parent as StackPanel)
                .Parent as ScrollViewer).Parent as Grid).Parent as Grid)
                .Parent as PhonePageBase).ApplicationBar != null)
                (((((this.Parent as StackPanel)
                .Parent as ScrollViewer).Parent as Grid).Parent as Grid)
                .Parent as PhonePageBase).ApplicationBar.IsVisible = false;
        }

        public void PopBarClose()
        {
            // Must follow PopBarOpen, since pop is null until then.
            pop.IsOpen = false;
            if ((((((this.Parent as StackPanel)
                .Parent as ScrollViewer).Parent as Grid).Parent as Grid)
                .Parent as PhonePageBase).ApplicationBar != null
                && !(((((this.Parent as StackPanel)
                .Parent as ScrollViewer).Parent as Grid).Parent as Grid).Parent as PhonePageBase).ApplicationBar.IsVisible)
                (((((this.Parent as StackPanel)
                .Parent as ScrollViewer).Parent as Grid).Parent as Grid)
                .Parent as PhonePageBase).ApplicationBar.IsVisible = true;

        }

        #endregion
        public Customers Customer { get { return WellaNoSystem.Instance.Customer; } }
    }
}
