using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Collections.Generic;
using Microsoft.Phone.Shell;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;

using TALRORO.WindowsMobile.Model;
using TALRORO.WindowsMobileLibrary;
using TALRORO.Common.DataAccess;
using TALRORO.Common;
using TALRORO.Common.Util;
using TALRORO.WindowsMobile.SubModule;

using Microsoft.Phone.Controls;

namespace TALRORO.WindowsMobile.SubModule
{
    /// <summary>
    /// FolderFileListModule Main page , for the content be show/ the control be used can d be changed later for other usage
    /// Each details see the xaml designe
    /// Include of the : HoldPressPop ,the Popup of the long press operation function pop menu
    ///                  ListBoxWithCheckBoxes to show the FolderFile list
    ///                  EmptyMode control for the empty file message control(only be shown when the list is empty)
    /// </summary>
    public partial class FolderFileListModule : ControlBase
    {
        /// <summary>
        /// Construct of the file folder list module
        /// </summary>
        public FolderFileListModule()
        {
            // The text block binds to this control, so bindings in it resolve against the module.
            InitializeComponent();
            ///< Set the current position textblock can get datacontext
            this.txtFolderPosition.DataContext = this;
        }

        /// Show the normal list for the object (for files & folders including share ones)
        public void GetNormalList(string getFolderPath)
        {
            // The progress popup stays open until the empty branch below closes it, or until
            // GetFolderFileListComplete runs.
            pop = new Popup();
            pop.Child = new ProgressBarPopUpContext();
            pop.IsOpen = true;
            // An empty path means the selected folder has no sub files or folders. The list is not
            // fetched, and the empty message is shown instead.
            if (getFolderPath == "")
            {
                ///< when the soure does not have path
                /// 1. all empty source does not have a path , the empty file/folder does not have child object , so can not fetch list
                /// 2. we had to set the new folder path from normal one
                this.FolderFileListView.Visibility = System.Windows.Visibility.Collapsed;
                this.ShowEmptyModControl.Visibility = System.Windows.Visibility.Visible;

                // This avoids a doubled separator: "Docs\" + "A" and "Docs" + "\" + "A" both give
                // "Docs\A".
                if (this.txtFolderPosition.Text.EndsWith("\\"))
                {
                    this.txtFolderPosition.Text = this.txtFolderPosition.Text + this.selectItem.ObjName;
                }
                else
                {
                    this.txtFolderPosition.Text = this.txtFolderPosition.Text + "\\" + this.selectItem.ObjName;
                }
                // Walks PivotItem, Pivot, Grid, PhonePageBase. A different parent chain gives null
                // and throws. The fourth button is disabled when it is "Delete", since there is
                // nothing to delete.
                if (((((((this.Parent as PivotItem).Parent as Pivot).Parent as Grid).Parent as PhonePageBase).ApplicationBar.Buttons[3] as ApplicationBarIconButton).Text) == "Delete")
                {
                    ((((((this.Parent as PivotItem).Parent as Pivot).Parent as Grid).Parent as PhonePageBase).ApplicationBar.Buttons[3] as ApplicationBarIconButton)).IsEnabled = false;
                }
                pop.IsOpen = false;
            }
            else
            {
                ///< Just get the file list from the system
                this.txtFolderPosition.Text = getFolderPath;
                this.FolderFileListView.Visibility = System.Windows.Visibility.Visible;
                this.ShowEmptyModControl.Visibility = System.Windows.Visibility.Collapsed;
                // Re-enables Delete, which the empty branch may have disabled.
                if (((((((this.Parent as PivotItem).Parent as Pivot).Parent as Grid).Parent as PhonePageBase).ApplicationBar.Buttons[3] as ApplicationBarIconButton).Text) == "Delete")
                {
                    ((((((this.Parent as PivotItem).Parent as Pivot).Parent as Grid).Parent as PhonePageBase).ApplicationBar.Buttons[3] as ApplicationBarIconButton)).IsEnabled = true;
                }
                // The popup is closed in the callback, not here, because the result arrives later.
                this.apiUtil.APIGetFileFolderList(getFolderPath,true,GetFolderFileListComplete);
            }
            ///< Keep the current page path
            PhoneApplicationService.Current.State["keyPath"] = this.txtFolderPosition.Text;
        }

        /// <summary>
        /// Called when we get the asp server result
        /// </summary>
        private void GetFolderFileListComplete(FuncResult<List<ObjItem>> fret)
        {
            if (fret.Result)
            {
                // BeginInvoke moves the list update and popup close onto the UI thread.
                base.Dispatcher.BeginInvoke(() =>
                {
                    this.CheckAndSetDataContextToList(fret.ObjValue);
                    pop.IsOpen = false;
                });
            }
            else
            {
                // Errors are shown to the user, and the popup is still closed so the page does not
                // stay blocked.
                base.Dispatcher.BeginInvoke(() =>
                {
                    MessageBox.Show(fret.Description);
                    pop.IsOpen = false;
                });
            }
        }

        /// <summary>
        /// Called when we get the asp server result
        /// </summary>
        public void CheckAndSetDataContextToList(List<ObjItem> listContext)
        {
            // An empty result leaves the previous ItemsSource in place. A null list throws.
            if (listContext.Count > 0)
            {
                ///< till now the view or the data base still can only show the base object , to much complicate for the common list
                this.FolderFileListView.ItemsSource = listContext;
            }
        }
        private ObjItem selectItem;
        private Popup pop;
        private void FolderFileListView_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The "as" cast yields null when the selection is cleared, and such changes are
            // ignored.
            selectItem = this.FolderFileListView.SelectedItem as ObjItem;
            if (selectItem != null)
            {
                if (selectItem.ObjType == (int)ServerType.Folder)///< for the fold short message
                {
                    // Folders with no children go to the empty view rather than asking the server
                    // for a list.
                    if ((this.selectItem.SubFilesCount > 0) || (this.selectItem.SubFolderCount > 0))///< As the file size used , some object is empty
                    {
                        GetNormalList(selectItem.ObjPath);
                    }
                    else
                    {                    
                        GetNormalList("");
                    }
                }
                else if (selectItem.ObjType == (int)ServerType.File)///< for the file short message
                {
                    PhoneApplicationFrame phoneFrame = Application.Current.RootVisual as PhoneApplicationFrame;
                    // The selected item is passed to the ShowFile page through page state under
                    // "transferControl".
                    PhoneApplicationService.Current.State["transferControl"] = selectItem;
                    phoneFrame.Navigate(new Uri("/Action/ShowFile.xaml", UriKind.Relative));
                }
                else
                {
                    // Any type other than folder or file only shows the error text.
                    MessageBox.Show(TALRORO.WindowsMobile.Resource.AppResource.ErrorText);
                }
            }
        }

        /// <summary>
        /// A long press opens the operation menu. Nothing here closes it.
        /// </summary>
        private void GestureListener_Hold(object sender, Microsoft.Phone.Controls.GestureEventArgs e)
        {
            this.HoldPressPop.IsOpen = true;
        }
    }
}
