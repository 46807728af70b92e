using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using TALRORO.WindowsMobileLibrary;

namespace TALRORO.WindowsMobile.SubModule
{
    /// <summary>
    /// Progress Bar pop up context for the waiting of transferring data
    /// </summary>
    public partial class ProgressBarPopUpContext : ControlBase
    {
        /// <summary>
        /// Keeps the loading text defined in the XAML.
        /// </summary>
        public ProgressBarPopUpContext()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Initiate the context/upload/download/ bar with the text
        /// </summary>
        /// <param name="loadingContext">The text be display on the waiting context</param>
        public ProgressBarPopUpContext(String loadingContext)
        {
            InitializeComponent();
            // An empty string is rejected the same way as null, so callers that have no text
            // should use the parameterless constructor.
            if (!String.IsNullOrEmpty(loadingContext))
            {
                this.txtLoadingContext.Text = loadingContext;
            }
            else 
            {
                throw new ArgumentNullException("loadingContext is null!");
            }
        }
    }
}
