using System;
using TALRORO.WindowsMobileLibrary;
using TALRORO.Common.Util;

namespace TALRORO.WindowsMobile.SubModule
{
    /// <summary>
    /// OfficePrompt pop up context for the Office file detail information check
    /// </summary>
    public partial class OfficePrompt : ControlBase
    {
        /// <summary>
        /// Send the file detail context to pop up context
        /// </summary>
        /// <param name="FileID"></param>
        public OfficePrompt(string FileID, bool IsShare, string ShareID)
        {
            InitializeComponent();

            // The Uri constructor throws if the download URL is not a valid absolute address.
            this.OfficePromptLinkBtn.NavigateUri = new Uri(FileSystemUtil.GetDownLoadUrl(FileID, IsShare, ShareID));

            // "_blank" opens the link outside the app, in the browser.
            this.OfficePromptLinkBtn.TargetName = "_blank";
        }
    }
}
