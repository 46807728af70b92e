/*
 * Long-press menu for one folder or file entry, shown inside a Popup that it closes itself after
 * each action. The constructor caches the item, decides folder or file from ObjType, and hides
 * buttons that do not apply. Delete asks for confirmation, calls APIDelete with the cached path
 * and folder flag, and after success or cancel reports the parent folder path through
 * deleteCompleteCallBackAction. Detail hands the item to the ShowFile page through
 * PhoneApplicationService state, while Share and DropBox open a browser on a configured URL joined
 * with the item's ObjID.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using TALRORO.Common.DataAccess;
using TALRORO.Common.Util;
using TALRORO.WindowsMobile.Resource;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using TALRORO.WindowsMobileLibrary;

namespace TALRORO.WindowsMobile.SubModule
{
    public partial class FolderFileListLongPressMenu : ControlBase
    {
        /// <summary>
        /// True only for ObjType 0; passed to APIDelete together with Path.
        /// </summary>
        Boolean ItisFolder;
        string Path;
        ObjItem holdObjItem;  
    
        /// <summary>
        /// Settable only from outside; receives the item's parent folder path after a delete or a
        /// cancelled delete.
        /// </summary>
        public Action<string> deleteCompleteCallBackAction { private get; set; }

        public FolderFileListLongPressMenu(ObjItem obj)
        {
            InitializeComponent();
            holdObjItem = obj;
            Path = holdObjItem.ObjPath;

            if (holdObjItem.ObjType == 0)
            {
                // The literal is two backslash characters, so a folder whose path starts like
                // \\host\share loses the DropBox and Share buttons but keeps Detail.
                if (holdObjItem.ObjPath.StartsWith("\\\\"))
                {
                    DropBoxbtn.Visibility = System.Windows.Visibility.Collapsed;
                    dropboxline.Visibility = System.Windows.Visibility.Collapsed;
                    Sharebtn.Visibility = System.Windows.Visibility.Collapsed;
                    shareline.Visibility = System.Windows.Visibility.Collapsed;
                }

                ItisFolder = true;
            }
            else if (holdObjItem.ObjType == 1)
            {
                // Files show neither Detail, Share nor DropBox; an ObjType other than 0 or 1
                // leaves every button visible and ItisFolder false.
                Detailbtn.Visibility = System.Windows.Visibility.Collapsed;
                detailline.Visibility = System.Windows.Visibility.Collapsed;
                Sharebtn.Visibility = System.Windows.Visibility.Collapsed;
                shareline.Visibility = System.Windows.Visibility.Collapsed;
                DropBoxbtn.Visibility = System.Windows.Visibility.Collapsed;
                dropboxline.Visibility = System.Windows.Visibility.Collapsed;
                ItisFolder = false;
            }
        }

        private void Deletebtn_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult r = MessageBox.Show(AppResource.MboxDelete, AppResource.BtnDelete, MessageBoxButton.OKCancel);
            if (r == MessageBoxResult.OK)
            {
                DeleteItem();
            }

            // Cancel also fires the callback without deleting, so the caller gets the parent path
            // either way.
            if (r == MessageBoxResult.Cancel)
            {
                DeleteCompleteCallBack();
            }
        }

        private void DeleteItem()
        {
            apiUtil.APIDelete(Path, ItisFolder, DeleteItemComplete);
        }

        private void DeleteItemComplete(FuncResult<bool> fRet)
        {
            // A null result leaves the popup open and raises no callback.
            if (fRet != null)
            {
                if (fRet.Result)
                {
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        //关闭popup
                        (this.Parent as Popup).IsOpen = false;
                        DeleteCompleteCallBack();
                    });
                }
                else
                {
                    // A failed delete closes the menu and shows the returned Description but does
                    // not call the callback.
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        (this.Parent as Popup).IsOpen = false;
                        MessageBox.Show(fRet.Description);
                    });
                }
            }
        }

        private void DeleteCompleteCallBack()
        {
            if (deleteCompleteCallBackAction != null)
            {
                // GetParnetFolderPath derives the folder path from the item's own cached path.
                deleteCompleteCallBackAction(FileSystemUtil.GetParnetFolderPath(Path));
            }
        }



        private void Detailbtn_Click(object sender, RoutedEventArgs e)
        {
            if (holdObjItem != null)
            {
                // The menu is a control rather than a page, so navigation goes through the
                // application's root frame.
                PhoneApplicationFrame page = (Application.Current.RootVisual as PhoneApplicationFrame);
                // The item is passed to ShowFile through these three state entries, which are set
                // before navigating.
                PhoneApplicationService.Current.State["transferControl"] = holdObjItem.ObjPath;
                PhoneApplicationService.Current.State["transferControlType"] = "0";
                PhoneApplicationService.Current.State["permission"] = holdObjItem.Permission;
                (this.Parent as Popup).IsOpen = false;
                page.Navigate(new Uri("/Action/ShowFile.xaml", UriKind.Relative));
            }
            else
            { 
                throw new Exception("object is null");
            }
        }

        private void Sharebtn_Click(object sender, RoutedEventArgs e)
        {

            if (holdObjItem != null)
            {
                WebBrowserTask browser = new WebBrowserTask();
                // Only the configured base URL is escaped with EscapeDataString; the ObjID is
                // appended as it is before GetParentWebUrlWithAccountInfo builds the address the
                // browser opens.
                string uri = System.Uri.EscapeDataString(Zenvivan.Common.Util.DictUtil.GetValue("ShareUrl")) + holdObjItem.ObjID;
                browser.URL = FileSystemUtil.GetParentWebUrlWithAccountInfo(uri);
                browser.Show();
                //关闭popup
                (this.Parent as Popup).IsOpen = false;
            }
            else
            {
                throw new Exception("object is null");
            }

        }

        private void DropBoxbtn_Click(object sender, RoutedEventArgs e)
        {

            if (holdObjItem != null)
            {
                WebBrowserTask browser = new WebBrowserTask();
                // Built the same way as Share, but from the DropBoxUrl setting.
                string uri = System.Uri.EscapeDataString(Zenvivan.Common.Util.DictUtil.GetValue("DropBoxUrl")) + holdObjItem.ObjID;
                browser.URL = FileSystemUtil.GetParentWebUrlWithAccountInfo(uri);
                browser.Show();
                //关闭popup
                (this.Parent as Popup).IsOpen = false;
            }
            else
            {
                throw new Exception("object is null");
            }
        }
    }
}
