/*
 * Hosts either a new-file or a new-folder control, chosen by the CreatMod query string, and
 * forwards the application bar buttons to it through the INewItem interface. OnNavigatedTo takes
 * the existing names or folder paths that the calling page left in PhoneApplicationService state,
 * gives the control lowercased copies, and removes the state entry so it is used once. The control
 * receives the Path query value for display, and a file upload reports back through
 * UploadComplete, which shows the message and returns to the previous page.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using TALRORO.WindowsMobile.Resource;
using TALRORO.WindowsMobile.SubModule;
using TALRORO.WindowsMobileLibrary.Interface;

namespace TALRORO.WindowsMobile.Action
{
    public partial class NewFolderFile : WindowsMobileLibrary.PhonePageBase
    {
        /// <summary>
        /// Set only when OnNavigatedTo inserts a view; the OK button handler calls through it.
        /// </summary>
        private INewItem NewControl;
        public NewFolderFile()
        {
            InitializeComponent();
            GetToolBarTxt();
        }

        /// <summary>
        /// Indexes 0 and 1 follow the order of the buttons declared for the application bar.
        /// </summary>
        private void GetToolBarTxt()
        {
            (this.ApplicationBar.Buttons[0] as ApplicationBarIconButton).Text = AppResource.toolbarBtnOK;
            (this.ApplicationBar.Buttons[1] as ApplicationBarIconButton).Text = AppResource.toolbarBtnCancle;
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            string creatmod = NavigationContext.QueryString["CreatMod"];
            string PositionPath = NavigationContext.QueryString["Path"];
            UIElement NewView = null;

            if (creatmod == "File")
            {
                this.Item.Text = AppResource.NewFileItem;
                if (PhoneApplicationService.Current.State.ContainsKey("FileNameList"))
                {
                    List<string> names = PhoneApplicationService.Current.State["FileNameList"] as List<string>;
                    List<string> lowercaseNames = new List<string>();
                    // Only the copies are lowercased, e.g. "Report.PDF" becomes "report.pdf"; the
                    // list held in state is left as it is.
                    names.ForEach((string s) => { lowercaseNames.Add(s.ToLower()); });
                    NewView = new NewFile { Action = UploadComplete, FileNames = lowercaseNames };
                    PhoneApplicationService.Current.State.Remove("FileNameList");
                }
            }
            else if(creatmod == "Folder")
            {
                this.Item.Text = AppResource.NewFolderItem;
                if (PhoneApplicationService.Current.State.ContainsKey("FolderPathList"))
                {
                    List<string> folders = PhoneApplicationService.Current.State["FolderPathList"] as List<string>;
                    List<string> lowercaseFolders = new List<string>();
                    folders.ForEach((string s) => { lowercaseFolders.Add(s.ToLower()); });
                    NewView = new NewFolder { FolderPath = lowercaseFolders };
                    PhoneApplicationService.Current.State.Remove("FolderPathList");
                }
            }
            else
            {
                // Any CreatMod other than "File" or "Folder" throws.
                throw new Exception("View type Error!");
            }
            // If the state list is missing, nothing is inserted and NewControl keeps its previous
            // value; this happens on a second navigation to the same instance, since the entry was
            // already removed.
            if (NewView != null)
            {
                // Index 0 places the new control ahead of the existing children of CreatNewPlace.
                this.CreatNewPlace.Children.Insert(0, NewView);
                NewControl = NewView as INewItem;
            }
            if (NewControl != null)
            {
                NewControl.SetPathToTextBlock(PositionPath);
            }
            base.OnNavigatedTo(e);
        }

        public void UploadComplete(string mess)
        {
            MessageBox.Show(mess);
            if (this.NavigationService.CanGoBack)
            {
                this.NavigationService.GoBack();
            }
        }

        private void ApplicationBarIconButton_Click_1(object sender, EventArgs e)
        {
            if (this.NavigationService.CanGoBack)
            {
                this.NavigationService.GoBack();
            }
        }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            NewControl.CreatNewItem();
        }

        private void ScrollViewer_MouseMove(object sender, MouseEventArgs e)
        {
            this.Focus();
        }

    }
}
