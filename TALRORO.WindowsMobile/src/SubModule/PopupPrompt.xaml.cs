using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using TALRORO.WindowsMobileLibrary;

namespace TALRORO.WindowsMobile.SubModule
{
    /// <summary>
    /// The file transfer progress bar pop up window And the all file detail pop up context
    /// </summary>
    public partial class PopupPrompt : ControlBase
    {
        /// <summary>
        /// Without a file name, the office prompt is shown. The overload that takes FileName shows
        /// the multimedia prompt.
        /// </summary>
        public PopupPrompt(string FileID, bool IsShare, string ShareID)
        {
            InitializeComponent();
            this.PromptBorder.Child = new OfficePrompt(FileID, IsShare, ShareID);
        }
        /// <summary>
        /// PopupPrompt Construct , main window
        /// </summary>
        /// <param name="FileID"></param>
        /// <param name="FileName"></param>
        public PopupPrompt(string FileID, string FileName, bool IsShare, string ShareID)
        {
            InitializeComponent();
            // Both overloads put their prompt in PromptBorder, replacing any previous child.
            this.PromptBorder.Child = new MultimediaPrompt(FileID, FileName, IsShare, ShareID);
        }
    }
}
