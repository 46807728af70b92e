/*
 * Drives a two-tab file browser page: tab 0 walks the user's own storage from the root \ and tab 1
 * walks shared folders from \\, and a path's leading \\ decides which tab it belongs to. Folder
 * listings are requested asynchronously through apiUtil and come back in
 * GetFolderFileListComplete, which hops to the UI thread to bind them, set icons and enable or
 * disable the create and upload buttons from the listing's permissions. Three application bars
 * from the page resources are swapped in as the main, create and upload menus. The current path,
 * the last tapped share's permission and a session timeout flag travel between pages through
 * PhoneApplicationService state. Pictures from the camera or gallery are uploaded into the folder
 * on screen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Info;
using Microsoft.Phone.Shell;
using TALRORO.Common.DataAccess;
using System.Windows.Media.Imaging;
using TALRORO.WindowsMobile.SubModule;
using System.Windows.Input;
using TALRORO.Common.Util;
using System.IO;
using Microsoft.Phone.Tasks;
using System.Windows.Threading;


namespace TALRORO.WindowsMobile.Action
{
    public partial class FolderFileList : TALRORO.WindowsMobileLibrary.PhonePageBase
    {
        /// <summary>
        /// Current folder on the personal tab; GetNormalList copies the position text back into it
        /// after each load, so it follows what that tab displays.
        /// </summary>
        string path = "\\";
        /// <summary>
        /// Current folder on the share tab; the verbatim literal is two backslashes, the same
        /// prefix OnNavigatedTo tests to route a returned path to tab 1.
        /// </summary>
        string SharePath = @"\\";
        /// <summary>
        /// Item last tapped in either list; GetNormalList("") reads its name to extend the position
        /// text, and OnNavigatedFrom saves its permission when leaving from the share tab.
        /// </summary>
        private ObjItem selectItem = null;

        //手机图片镜头对象
        CameraCaptureTask camera;
        /// <summary>
        /// Photo chooser for gallery uploads; it and the camera task both report to
        /// picTask_Completed.
        /// </summary>
        PhotoChooserTask picTask;
        //图片状态锁
        bool photoCameraLock = true;

        /// <summary>
        /// Becomes true once the share tab has been selected; until then PagePivot_SelectionChanged
        /// ignores selections of the personal tab.
        /// </summary>
        bool lockPivot = false;

        /// <summary>
        /// 当前文件列表
        /// </summary>
        private List<ObjItem> ThisObjList = null;

        /// <summary>
        /// 当前截取的文件列表位置
        /// </summary>
        private int ThisListNum = 0;

        /// <summary>
        /// Set when the user confirms log off or forget me; the sequential thumbnail chain checks
        /// it and stops requesting further images.
        /// </summary>
        private bool Logoff = false;

        /// <summary>
        /// 构造
        /// </summary>
        public FolderFileList()
        {

            InitializeComponent();
            camera = new CameraCaptureTask();
            picTask = new PhotoChooserTask();
            // The camera and the photo chooser share one completion handler, so an upload works
            // the same whichever source the picture came from.
            camera.Completed += new EventHandler<PhotoResult>(picTask_Completed);
            picTask.Completed += new EventHandler<PhotoResult>(picTask_Completed);
            // Localises the labels of all three application bars before any of them is shown.
            this.GetToolBarTxt();
            // an empty list before any empty folder was tapped: the root \ allows new items, \\ does not
            PhoneApplicationService.Current.State["MyStorageLastClick"] = true;
            PhoneApplicationService.Current.State["ShareLastClick"] = false;
        }

        /// <summary>
        /// 设置工具栏
        /// </summary>
        private void GetToolBarTxt()
        {
            ((this.Resources["FolderListBar"] as ApplicationBar).Buttons[0] as ApplicationBarIconButton).Text = Resource.AppResource.toolbarBtnRefresh;
            ((this.Resources["FolderListBar"] as ApplicationBar).Buttons[1] as ApplicationBarIconButton).Text = Resource.AppResource.toolbarBtnCreat;
            ((this.Resources["FolderListBar"] as ApplicationBar).Buttons[2] as ApplicationBarIconButton).Text = Resource.AppResource.toolbarBtnUpload;
            ((this.Resources["FolderListBar"] as ApplicationBar).MenuItems[0] as ApplicationBarMenuItem).Text = Resource.AppResource.toolbarItemAccount;
            ((this.Resources["FolderListBar"] as ApplicationBar).MenuItems[1] as ApplicationBarMenuItem).Text = Resource.AppResource.toolbarItemLogoff;
            ((this.Resources["FolderListBar"] as ApplicationBar).MenuItems[2] as ApplicationBarMenuItem).Text = Resource.AppResource.toolbarItemForgot;
            ((this.Resources["ChangeNewMod"] as ApplicationBar).Buttons[0] as ApplicationBarIconButton).Text = Resource.AppResource.toolbarBtnNewFolder;
            ((this.Resources["ChangeNewMod"] as ApplicationBar).Buttons[1] as ApplicationBarIconButton).Text = Resource.AppResource.toolbarBtnNewFile;
            ((this.Resources["ChangeNewMod"] as ApplicationBar).Buttons[2] as ApplicationBarIconButton).Text = Resource.AppResource.toolbarBtnCancle;
            ((this.Resources["ChangeUpload"] as ApplicationBar).Buttons[0] as ApplicationBarIconButton).Text = Resource.AppResource.toolbarBtnCamera;
            ((this.Resources["ChangeUpload"] as ApplicationBar).Buttons[1] as ApplicationBarIconButton).Text = Resource.AppResource.toolbarBtnGallery;
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // When a failure callback has recorded a session timeout, leaving the page also steps
            // back and no path is saved.
            if (PhoneApplicationService.Current.State.ContainsKey("SessionTimeOut"))
            {
                if (NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                }
            }
            else if (PagePivot.SelectedIndex == 0)
            {
                // The saved path lets OnNavigatedTo restore the same folder and tab when the page
                // is shown again.
                PhoneApplicationService.Current.State["CurrentPath"] = path;
            }
            else
            {
                PhoneApplicationService.Current.State["CurrentPath"] = SharePath;
                // The saved share permission is consumed once by CheckAndControlAppBarPurview on
                // the next non-empty listing, where it overrides the listing's own permission.
                if (selectItem != null)
                {
                    PhoneApplicationService.Current.State["SharePermission"] = selectItem.Permission;
                }
            }
            base.OnNavigatedFrom(e);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // A per-user entry in userSettings wins over the session state and is removed as soon
            // as it is read, so it restores a folder only once.
            if (userSettings.Contains(this.Customer.Username))
            {
                string returnPath = userSettings[this.Customer.Username].ToString();
                userSettings.Remove(this.Customer.Username);
                if (!string.IsNullOrEmpty(returnPath))
                {
                    // IndexOf returning 0 means the path starts with two backslashes, e.g.
                    // \\Team\Docs goes to the share tab and \Docs to the personal tab.
                    if (returnPath.IndexOf("\\\\") == 0)
                    {
                        SharePath = returnPath;
                        PagePivot.SelectedIndex = 1;
                    }
                    else
                    {
                        path = returnPath;
                        PagePivot.SelectedIndex = 0;
                    }
                }
            }
            else if (PhoneApplicationService.Current.State.ContainsKey("CurrentPath"))
            {
                // Without a per-user entry, the path saved by OnNavigatedFrom restores the last
                // folder and tab.
                string returnPath = PhoneApplicationService.Current.State["CurrentPath"].ToString();
                if (!string.IsNullOrEmpty(returnPath))
                {
                    if (returnPath.IndexOf("\\\\") == 0)
                    {
                        SharePath = returnPath;
                        PagePivot.SelectedIndex = 1;
                    }
                    else
                    {
                        path = returnPath;
                        PagePivot.SelectedIndex = 0;
                    }
                }
            }
            // photoCameraLock is false only after picTask_Completed started an upload; the reload
            // is then skipped once, since a successful UploadComplete refreshes the list itself,
            // and the flag is re-armed.
            if (photoCameraLock)
            {
                if (PagePivot.SelectedIndex == 0)
                {
                    GetNormalList(path);
                }
                else
                {
                    this.GetNormalList(SharePath);
                }
            }
            else
            {
                photoCameraLock = true;
            }
            // Always returns to the main bar, so a create or upload bar left open is reset on
            // coming back.
            this.SettingFileFolderListApplicationBarButtons();
            // A popup that is still open, such as upload progress, keeps the bar hidden so it
            // cannot be used underneath.
            if (this.pop.IsOpen)
            {
                if (this.ApplicationBar != null)
                {
                    if (this.ApplicationBar.IsVisible)
                    {
                        this.ApplicationBar.IsVisible = false;
                    }
                }
            }
            base.OnNavigatedTo(e);
        }

        #region 功能条做成按钮后的功能
        /// <summary>
        /// 设置工具栏1按钮
        /// </summary>
        private void SettingFileFolderListApplicationBarButtons()
        {
            // The three bars are shared resource objects, so buttons enabled or disabled elsewhere
            // keep that state across swaps.
            this.ApplicationBar = this.Resources["FolderListBar"] as ApplicationBar;
            if (!this.ApplicationBar.IsVisible)
            {
                this.ApplicationBar.IsVisible = true;
            }
        }

        /// <summary>
        /// 设置工具栏2按钮
        /// </summary>
        private void SettingNewApplicationBarButtons()
        {
            this.ApplicationBar = this.Resources["ChangeNewMod"] as ApplicationBar;
            if (!this.ApplicationBar.IsVisible)
            {
                this.ApplicationBar.IsVisible = true;
            }
        }

        /// <summary>
        /// 设置工具栏3按钮
        /// </summary>
        private void SettingUploadApplicationBarButtons()
        {
            this.ApplicationBar = this.Resources["ChangeUpload"] as ApplicationBar;
            if (!this.ApplicationBar.IsVisible)
            {
                this.ApplicationBar.IsVisible = true;
            }
        }

        #region 功能条按钮
        /// <summary>
        /// 刷新文件列表
        /// </summary>
        private void ApplicationBarIconButton_Refesh_Click(object sender, EventArgs e)
        {
            // Closes any popup first, then reloads the folder of whichever tab is selected.
            this.PopBarClose();
            if (this.PagePivot.SelectedIndex == 0)
            {
                this.GetNormalList(path);
            }
            else if (this.PagePivot.SelectedIndex == 1)
            {
                this.GetNormalList(SharePath);
            }
        }

        /// <summary>
        /// 新建页按钮
        /// </summary>
        private void ApplicationBarIconButton_New_Click(object sender, EventArgs e)
        {
            // Only swaps the bar; the create actions themselves sit on the ChangeNewMod buttons.
            this.SettingNewApplicationBarButtons();
        }

        /// <summary>
        /// 上传页按钮
        /// </summary>
        private void ApplicationBarIconButton_Upload_Click(object sender, EventArgs e)
        {
            // Only swaps the bar; camera and gallery uploads sit on the ChangeUpload buttons.
            this.SettingUploadApplicationBarButtons();
        }

        #endregion

        #region 菜单按钮
        /// <summary>
        /// 我的账号
        /// </summary>
        private void ApplicationBarMenuItem_MyAccount_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Action/MyAccount.xaml", UriKind.Relative));
            if (this.pop.IsOpen)
            {
                this.pop.IsOpen = false;
            }
        }

        /// <summary>
        /// 登出
        /// </summary>
        private void ApplicationBarMenuItem_LogOff_Click(object sender, EventArgs e)
        {
            MessageBoxResult result = MessageBox.Show(Resource.AppResource.AsksuretoLogOff, Resource.AppResource.toolbarItemLogoff, MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                // Setting Logoff before saving stops the thumbnail chain from issuing more
                // downloads; only the personal tab's path is passed on.
                Logoff = true;
                this.SaveAndQuite(path);
            }
        }

        /// <summary>
        /// 忘记我
        /// </summary>
        private void ApplicationMenuItem_ForgotMe_Click(object sender, EventArgs e)
        {
            MessageBoxResult result = MessageBox.Show(Resource.AppResource.AsksuretoForgetMe, Resource.AppResource.toolbarItemForgot, MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                // Stops the thumbnail chain the same way as log off before forgetting the account.
                Logoff = true;
                this.ForgetMe();
            }
        }
        #endregion

        #region 菜单2按钮
        /// <summary>
        /// 新建文件夹
        /// </summary>
        private void ApplicationBarIconButton_NewFolder_Click(object sender, EventArgs e)
        {
            // Names of the folders in the list on screen go to the next page under FolderPathList;
            // GetPathArray(0) picks the ObjType 0 entries.
            PhoneApplicationService.Current.State["FolderPathList"] = this.GetPathArray(0);
            string Command = "";
            if (PagePivot.SelectedIndex == 0)
            {
                // EscapeDataString keeps the path intact inside the query string, e.g. \Docs
                // becomes %5CDocs.
                Command = string.Format("/Action/NewFolderFile.xaml?CreatMod={0}&Path={1}", "Folder", Uri.EscapeDataString(path));
            }
            else
            {
                Command = string.Format("/Action/NewFolderFile.xaml?CreatMod={0}&Path={1}", "Folder", Uri.EscapeDataString(SharePath));
            }
            NavigationService.Navigate(new Uri(Command, UriKind.Relative));
        }

        /// <summary>
        /// 新建文件
        /// </summary>
        private void ApplicationBarIconButton_NewFile_Click(object sender, EventArgs e)
        {
            // File names, the ObjType 1 entries, are passed under FileNameList in the same way as
            // folder names for a new folder.
            PhoneApplicationService.Current.State["FileNameList"] = this.GetPathArray(1);
            string Command = "";
            if (PagePivot.SelectedIndex == 0)
            {
                Command = string.Format("/Action/NewFolderFile.xaml?CreatMod={0}&Path={1}", "File", Uri.EscapeDataString(path));
            }
            else
            {
                Command = string.Format("/Action/NewFolderFile.xaml?CreatMod={0}&Path={1}", "File", Uri.EscapeDataString(SharePath));
            }
            NavigationService.Navigate(new Uri(Command, UriKind.Relative));
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void ApplicationBarIconButton_NewCancel_Click(object sender, EventArgs e)
        {
            // Cancelling the create menu just restores the main bar.
            this.SettingFileFolderListApplicationBarButtons();
        }
        #endregion

        #region 菜单3按钮
        /// <summary>
        /// 照相上传
        /// </summary>
        private void ApplicationBarIconButton_UploadFromCamera_Click(object sender, EventArgs e)
        {
            OpenPictureFromCamera();
        }

        /// <summary>
        /// 调用摄像头拍摄图片
        /// </summary>
        private void OpenPictureFromCamera()
        {
            // An InvalidOperationException from Show is swallowed, so the tap then does nothing.
            try
            {
                camera.Show();
            }
            catch (System.InvalidOperationException)
            {
            }

        }

        /// <summary>
        /// 相册
        /// </summary>
        private void ApplicationBarIconButton_UploadFromAlbum_Click(object sender, EventArgs e)
        {

            OpenPictureFromGallery();
        }

        //调用相册选择图片
        private void OpenPictureFromGallery()
        {
            try
            {
                // Same as for the camera: an InvalidOperationException from Show leaves the tap
                // without effect.
                picTask.Show();
            }
            catch (System.InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// 相片获取回调方法
        /// </summary>
        private void picTask_Completed(object sender, PhotoResult e)
        {
            // Cancelled or failed picks do nothing.
            if (e.TaskResult == TaskResult.OK)
            {
                UploadFileInfo uploadFileInfo = new UploadFileInfo();
                uploadFileInfo.CreateTime = DateTime.Now;
                // Only the file name part of the picture's original path is kept as the upload
                // name.
                uploadFileInfo.FileName = FileSystemUtil.GetFileNameFromPath(e.OriginalFileName);
                // The chosen photo's stream is handed over unread; its Length gives the size
                // reported with the upload.
                uploadFileInfo.FileStreamReader = e.ChosenPhoto;
                uploadFileInfo.Filesize = e.ChosenPhoto.Length;
                uploadFileInfo.ModifyTime = DateTime.Now;
                // The progress control replaces whatever the page popup showed; GetProGressInfo
                // updates it later.
                SubModule.ProgressBarUpDownLoad sub = new SubModule.ProgressBarUpDownLoad();
                this.PopBarOpen(sub);
                // Clearing photoCameraLock makes the next OnNavigatedTo skip its list reload once.
                photoCameraLock = false;
                if (PagePivot.SelectedIndex == 0)
                {
                    // Uploads into the current folder of the selected tab; progress and completion
                    // come back through GetProGressInfo and UploadComplete.
                    apiUtil.APIUpload(path, uploadFileInfo, GetProGressInfo, UploadComplete, false);
                }
                else
                {
                    apiUtil.APIUpload(SharePath, uploadFileInfo, GetProGressInfo, UploadComplete, false);
                }
            }
        }

        /// <summary>
        /// 上传文件进度显示
        /// </summary>
        /// <param name="bar"></param>
        public void GetProGressInfo(ProgressInfo bar)
        {
            // Dispatcher.BeginInvoke moves the update onto the UI thread; the popup child is
            // expected to still be the ProgressBarUpDownLoad opened for this upload.
            Dispatcher.BeginInvoke(() =>
            {
                (this.pop.Child as ProgressBarUpDownLoad).SetProgressInfo(bar);
            });
        }

        /// <summary>
        /// 上传文件完成
        /// </summary>
        public void UploadComplete(FuncResult<long> frt)
        {
            // A null result is ignored, and the progress popup stays as it is.
            if (frt != null)
            {
                if (frt.Result)
                {
                    // On success the popup is closed and the folder reloaded, so the new file
                    // appears.
                    Dispatcher.BeginInvoke(() =>
                    {
                        this.PopBarClose();
                        if (PagePivot.SelectedIndex == 0)
                        {
                            this.GetNormalList(path);
                        }
                        else
                        {
                            this.GetNormalList(SharePath);
                        }
                    });
                }
                else
                {
                    Dispatcher.BeginInvoke(() =>
                    {
                        this.PopBarClose();
                        MessageBox.Show(frt.Description);
                        // status 1 is treated as a session timeout: the flag is recorded in the
                        // shared state and the page steps back, after which OnNavigatedFrom sees
                        // the flag.
                        if (frt.status == 1)
                        {
                            // ContainsKey guards Add, which would throw on a duplicate key.
                            if (!PhoneApplicationService.Current.State.ContainsKey("SessionTimeOut"))
                            {
                                PhoneApplicationService.Current.State.Add("SessionTimeOut", true);
                            }
                            if (NavigationService.CanGoBack)
                            {
                                NavigationService.GoBack();
                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// 取消上传功能
        /// </summary>
        private void ApplicationBarIconButton_UploadCancel_Click(object sender, EventArgs e)
        {
            this.SettingFileFolderListApplicationBarButtons();
        }

        #endregion
        #endregion

        /// <summary>
        /// 重写返回键
        /// </summary>
        private void PhonePageBase_BackKeyPress(object sender, CancelEventArgs e)
        {
            // An open popup absorbs the Back press and is closed instead.
            if (this.pop.IsOpen)
            {
                this.PopBarClose();
                e.Cancel = true;
                return;
            }
            // LastFolder is the parent of the selected tab's folder; an empty result means there
            // is no parent to go to.
            string LastFolder = "";
            if (PagePivot.SelectedIndex == 0)
            {
                LastFolder = path;
                LastFolder = FileSystemUtil.GetParnetFolderPath(LastFolder);
            }
            else if (PagePivot.SelectedIndex == 1)
            {
                LastFolder = SharePath;
                LastFolder = FileSystemUtil.GetParnetFolderPath(LastFolder);
            }
            if (!string.IsNullOrEmpty(LastFolder))
            {
                this.selectItem = null;
                // At the share root Back returns to the personal tab; that tab change triggers
                // PagePivot_SelectionChanged, which reloads path because lockPivot was set when
                // the share tab was shown.
                if (SharePath.Equals("\\\\") && PagePivot.SelectedIndex == 1)
                {
                    PagePivot.SelectedIndex = 0;
                }
                else
                {
                    this.SettingFileFolderListApplicationBarButtons();
                    // The main bar is restored before loading the parent so a create or upload bar
                    // does not stay open.
                    this.GetNormalList(LastFolder);
                }
            }
            else
            {
                // With no parent folder, Back offers log off instead of leaving the page.
                MessageBoxResult result = MessageBox.Show(Resource.AppResource.AsksuretoLogOff, Resource.AppResource.toolbarItemLogoff, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    Logoff = true;
                    this.SaveAndQuite(path);
                }
            }
            // Back is cancelled on every path, so the default back navigation never runs.
            e.Cancel = true;
        }

        /// <summary>
        /// 获取目录调用方法
        /// </summary>
        public void GetNormalList(string getFolderPath)
        {
            // Opens the loading popup first; the empty-path branch closes it at once, the other
            // branch leaves it for CheckAndSetDataContextToList or the failure callback to close.
            SubModule.ProgressBarPopUpContext sub = new SubModule.ProgressBarPopUpContext();
            this.PopBarOpen(sub);
            // An empty path is the signal from FolderFileListView_MouseLeftButtonUp that the
            // tapped folder has no children, so no request is sent and the list is shown as empty.
            if (string.IsNullOrEmpty(getFolderPath))
            {
                if (PagePivot.SelectedIndex == 0)
                {
                    FolderFileListView.Visibility = Visibility.Collapsed;
                    ShowEmptyModControl.Visibility = Visibility.Visible;
                    FolderFileListView.ItemsSource = new List<ObjItem>(); // the new item checks see this folder's names
                    // The position text grows by the tapped folder's name, e.g. \ plus Trips gives
                    // \Trips and \Photos plus Trips gives \Photos\Trips.
                    if (txtFolderPosition.Text.EndsWith("\\"))
                    {
                        txtFolderPosition.Text = txtFolderPosition.Text + selectItem.ObjName;
                    }
                    else
                    {
                        txtFolderPosition.Text = txtFolderPosition.Text + "\\" + selectItem.ObjName;
                    }
                    // Whether the empty folder grants READ is kept for
                    // CheckAndSetDataContextToList, which uses it to enable the create and upload
                    // buttons when a listing comes back empty.
                    PhoneApplicationService.Current.State["MyStorageLastClick"] = UIUtil.CheckPermission(selectItem, PermissionActions.READ);
                }
                else if (PagePivot.SelectedIndex == 1)
                {
                    ShareListView.Visibility = Visibility.Collapsed;
                    ShareEmptyModControl.Visibility = Visibility.Visible;
                    ShareListView.ItemsSource = new List<ObjItem>(); // the new item checks see this folder's names
                    // The share root \\ ends with a backslash, so it plus Team gives \\Team rather
                    // than \\\Team.
                    if (txtSharePosition.Text.EndsWith(@"\\") || txtSharePosition.Text.EndsWith("\\"))
                    {
                        txtSharePosition.Text = txtSharePosition.Text + selectItem.ObjName;
                    }
                    else
                    {
                        txtSharePosition.Text = txtSharePosition.Text + "\\" + selectItem.ObjName;
                    }
                    PhoneApplicationService.Current.State["ShareLastClick"] = UIUtil.CheckPermission(selectItem, PermissionActions.READ);
                }
                this.PopBarClose();
            }
            else
            {
                if (PagePivot.SelectedIndex == 0)
                {
                    // The requested path is displayed before the answer arrives.
                    txtFolderPosition.Text = getFolderPath;
                    FolderFileListView.Visibility = Visibility.Visible;
                    ShowEmptyModControl.Visibility = Visibility.Collapsed;
                }
                else if (PagePivot.SelectedIndex == 1)
                {
                    txtSharePosition.Text = getFolderPath;
                    ShareListView.Visibility = Visibility.Visible;
                    ShareEmptyModControl.Visibility = Visibility.Collapsed;
                }
                // The request is asynchronous; GetFolderFileListComplete handles the answer.
                apiUtil.APIGetFileFolderList(getFolderPath, true, GetFolderFileListComplete);
            }
            // Both branches end by copying the displayed position into path or SharePath, so the
            // fields follow the folder on screen even when no request was made.
            if (PagePivot.SelectedIndex == 0)
            {
                path = txtFolderPosition.Text;
            }
            else if (PagePivot.SelectedIndex == 1)
            {
                SharePath = txtSharePosition.Text;
            }
        }

        private void GetFolderFileListComplete(FuncResult<List<ObjItem>> fret)
        {
            // Success is bound on the UI thread, where CheckAndSetDataContextToList also closes
            // the popup.
            if (fret.Result)
            {
                Dispatcher.BeginInvoke(() =>
                {
                    CheckAndSetDataContextToList(fret.ObjValue);
                });
            }
            else
            {
                Dispatcher.BeginInvoke(() =>
                {
                    this.PopBarClose();
                    MessageBox.Show(fret.Description);
                    // Handles status 1 as a session timeout in the same way as UploadComplete.
                    if (fret.status == 1)
                    {
                        if (!PhoneApplicationService.Current.State.ContainsKey("SessionTimeOut"))
                        {
                            PhoneApplicationService.Current.State.Add("SessionTimeOut", true);
                        }
                        if (NavigationService.CanGoBack)
                        {
                            NavigationService.GoBack();
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 核对后设置文件列表上下文
        /// </summary>
        /// <param name="listContext">需要核对绑定的文件列表</param>
        public void CheckAndSetDataContextToList(List<ObjItem> listContext)
        {
            // Non-empty listings take their button state from the first item only.
            if (listContext.Count > 0)
            {
                // Icons are set before binding so the items carry them when the list displays.
                SetImageToList(listContext);
                CheckAndControlAppBarPurview(listContext[0]);
                #region 绑定目录列表
                if (PagePivot.SelectedIndex == 0)
                {
                    FolderFileListView.ItemsSource = listContext;
                }
                else if (PagePivot.SelectedIndex == 1)
                {
                    ShareListView.ItemsSource = listContext;
                }
                #endregion

            }
            else
            {
                //绑定空目录列表
                bool conditon = false;
                // An empty listing has no item to check, so the READ flag left in state by the
                // constructor or by the last empty-folder tap decides; the cast needs that key,
                // which the constructor sets.
                if (PagePivot.SelectedIndex == 0)
                {
                    FolderFileListView.Visibility = Visibility.Collapsed;
                    ShowEmptyModControl.Visibility = Visibility.Visible;
                    FolderFileListView.ItemsSource = listContext;
                    conditon = (bool)PhoneApplicationService.Current.State["MyStorageLastClick"];
                }
                else if (PagePivot.SelectedIndex == 1)
                {
                    ShareListView.Visibility = Visibility.Collapsed;
                    ShareEmptyModControl.Visibility = Visibility.Visible;
                    ShareListView.ItemsSource = listContext;
                    conditon = (bool)PhoneApplicationService.Current.State["ShareLastClick"];
                }

                ((this.Resources["FolderListBar"] as ApplicationBar).Buttons[1] as ApplicationBarIconButton).IsEnabled = conditon;
                ((this.Resources["FolderListBar"] as ApplicationBar).Buttons[2] as ApplicationBarIconButton).IsEnabled = conditon;
                ((this.Resources["ChangeNewMod"] as ApplicationBar).Buttons[0] as ApplicationBarIconButton).IsEnabled = conditon;
                ((this.Resources["ChangeNewMod"] as ApplicationBar).Buttons[1] as ApplicationBarIconButton).IsEnabled = conditon;
                ((this.Resources["ChangeUpload"] as ApplicationBar).Buttons[0] as ApplicationBarIconButton).IsEnabled = conditon;
                ((this.Resources["ChangeUpload"] as ApplicationBar).Buttons[1] as ApplicationBarIconButton).IsEnabled = conditon;
            }
            // Every load scrolls the visible list back to the top.
            ScrollViewer tempScrollViewer = null;
            if (PagePivot.SelectedIndex == 0)
            {
                tempScrollViewer = UIUtil.FindChildOfType<ScrollViewer>(FolderFileListView);
            }
            else
            {
                tempScrollViewer = UIUtil.FindChildOfType<ScrollViewer>(ShareListView);
            }
            tempScrollViewer.ScrollToVerticalOffset(0);
            // Closes the loading popup opened by GetNormalList.
            this.PopBarClose();
        }

        /// <summary>
        /// 获取文件夹路径
        /// </summary>
        /// <param name="checkItemNum">当前索引</param>
        /// <param name="ItemPath">当前文件路径</param>
        /// <returns></returns>
        private List<string> GetPathArray(ref int checkItemNum, string ItemPath)
        {
            // TempCount counts only files with a path, so checkItemNum indexes the returned list,
            // not the full listing; e.g. [folder A, file x, folder B, file y] with y tapped gives
            // [x, y] and index 1.
            int TempCount = 0;
            List<string> folderPathList = new List<string>();
            // Reads whatever is bound to the selected tab's list, which is the last listing loaded
            // there.
            System.Collections.IEnumerable objList = FolderFileListView.ItemsSource;
            if (this.PagePivot.SelectedIndex == 1)
            {
                objList = ShareListView.ItemsSource;
            }
            foreach (ObjItem item in objList)
            {
                if (item.ObjType == 1)
                {
                    if (!string.IsNullOrEmpty(item.ObjPath))
                    {
                        folderPathList.Add(item.ObjPath);
                        // On duplicate paths the last match wins; with no match checkItemNum keeps
                        // the caller's value.
                        if (item.ObjPath.Equals(ItemPath))
                        {
                            checkItemNum = TempCount;
                        }
                        TempCount++;
                    }
                }
            }
            return folderPathList;
        }

        /// <summary>
        /// 获取文件夹路径
        /// </summary>
        /// <param name="objType">文件类型</param>
        /// <returns></returns>
        private List<string> GetPathArray(int objType)
        {
            // Returns display names, not paths, of the items of the given type; entries with an
            // empty ObjPath are skipped.
            List<string> pathList = new List<string>();
            System.Collections.IEnumerable objList = FolderFileListView.ItemsSource;
            if (this.PagePivot.SelectedIndex == 1)
            {
                objList = ShareListView.ItemsSource;
            }
            foreach (ObjItem item in objList)
            {
                if (item.ObjType == objType)
                {
                    if (!string.IsNullOrEmpty(item.ObjPath))
                    {
                        pathList.Add(item.ObjName);
                    }
                }
            }
            return pathList;
        }

        /// <summary>
        /// 检查当前是否可以增减目录和切换目录图标等可用性
        /// </summary>
        /// <param name="checkItem">被核对的目录</param>
        private void CheckAndControlAppBarPurview(TALRORO.Common.DataAccess.ObjItem checkItem)
        {
            bool conditon = false;
            // An item with ObjID 0, Permission 0 and two backslashes in its path disables the
            // buttons outright; any other item decides by its READ permission.
            if (checkItem.ObjID == 0 && checkItem.Permission == 0 && checkItem.ObjPath.IndexOf("\\\\") >= 0)
            {
                conditon = false;
            }
            else
            {
                conditon = UIUtil.CheckPermission(checkItem, PermissionActions.READ);
            }

            // A share permission saved by OnNavigatedFrom overrides both cases and is removed, so
            // it applies to this listing only.
            if (PhoneApplicationService.Current.State.ContainsKey("SharePermission"))
            {
                conditon = UIUtil.CheckPermission(Convert.ToInt32(PhoneApplicationService.Current.State["SharePermission"]), PermissionActions.READ);
                PhoneApplicationService.Current.State.Remove("SharePermission");
            }
            ((this.Resources["FolderListBar"] as ApplicationBar).Buttons[1] as ApplicationBarIconButton).IsEnabled = conditon;
            ((this.Resources["FolderListBar"] as ApplicationBar).Buttons[2] as ApplicationBarIconButton).IsEnabled = conditon;
            ((this.Resources["ChangeNewMod"] as ApplicationBar).Buttons[0] as ApplicationBarIconButton).IsEnabled = conditon;
            ((this.Resources["ChangeNewMod"] as ApplicationBar).Buttons[1] as ApplicationBarIconButton).IsEnabled = conditon;
            ((this.Resources["ChangeUpload"] as ApplicationBar).Buttons[0] as ApplicationBarIconButton).IsEnabled = conditon;
            ((this.Resources["ChangeUpload"] as ApplicationBar).Buttons[1] as ApplicationBarIconButton).IsEnabled = conditon;
        }

        /// <summary>
        /// 长按事件长按按钮跳出的菜单
        /// </summary>
        private void GestureListener_Hold(object sender, Microsoft.Phone.Controls.GestureEventArgs e)
        {
            // The held StackPanel's DataContext is the list item it displays.
            ObjItem FolderItem = (sender as StackPanel).DataContext as ObjItem;
            // Items without DELETE permission get no menu at all.
            if (!UIUtil.CheckPermission(FolderItem, PermissionActions.DELETE))
            {
                return;
            }
            SubModule.FolderFileListLongPressMenu sub = new SubModule.FolderFileListLongPressMenu(FolderItem);
            // GetNormalList is handed to the menu as its completion callback, so the menu can
            // reload a folder after a delete.
            sub.deleteCompleteCallBackAction = GetNormalList;
            this.PopBarOpen(sub);
        }

        /// <summary>
        /// 转换到share目录事件，并获取指定目录
        /// </summary>
        private void PagePivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selecting the share tab always reloads SharePath and arms lockPivot.
            if (PagePivot.SelectedIndex == 1)
            {
                GetNormalList(SharePath);
                lockPivot = true;
            }
            else if (PagePivot.SelectedIndex == 0)
            {
                // Before the share tab has been selected once, selecting the personal tab does not
                // reload, leaving the first load to OnNavigatedTo.
                if (lockPivot)
                {
                    GetNormalList(path);
                }
            }
        }

        /// <summary>
        /// 点击列表打开监听方法
        /// </summary>
        private void FolderFileListView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The tapped item is read from the selected tab's list and kept in selectItem for
            // GetNormalList and OnNavigatedFrom.
            if (PagePivot.SelectedIndex == 0)
            {
                selectItem = FolderFileListView.SelectedItem as ObjItem;
            }
            else
            {
                selectItem = ShareListView.SelectedItem as ObjItem;
            }
            if (selectItem != null)
            {
                if (selectItem.ObjType == 0)
                {
                    // Folders with children are fetched, and so is an item with ObjID 0 and size 0
                    // even when its counts are zero; any other folder is shown empty without
                    // asking the server.
                    if (selectItem.SubFilesCount > 0 || selectItem.SubFolderCount > 0 || (selectItem.ObjID == 0 && selectItem.ObjSize == 0))
                    {
                        this.GetNormalList(selectItem.ObjPath);
                    }
                    else
                    {
                        this.GetNormalList("");
                    }
                }
                else if (selectItem.ObjType == 1)
                {
                    //打开指定文件
                    int selectFilept = -1;
                    // ShowFile receives every file path in the current list plus the tapped file's
                    // position in it, e.g. index 1 when the second file was tapped, along with
                    // share ID and permission.
                    PhoneApplicationService.Current.State["PathList"] = this.GetPathArray(ref selectFilept, selectItem.ObjPath);
                    PhoneApplicationService.Current.State["thisshareID"] = selectItem.ShareID;
                    PhoneApplicationService.Current.State["thisselectNum"] = selectFilept;
                    PhoneApplicationService.Current.State["transferControlType"] = "1";
                    PhoneApplicationService.Current.State["permission"] = selectItem.Permission;
                    NavigationService.Navigate(new Uri("/Action/ShowFile.xaml", UriKind.Relative));
                }
                else
                {
                    // Types other than 0 and 1 only show an error.
                    MessageBox.Show(Resource.AppResource.ErrorText);
                }
            }
        }


        /// <summary>
        /// 调用方法，获取文件图标
        /// </summary>
        /// <param name="objList">文件列表</param>
        private void SetImageToList(List<ObjItem> objList)
        {
            // Lists under 50 items request their thumbnails all at once; larger lists get static
            // icons first and then fetch thumbnails one at a time through SetThumbToOneItem.
            if (objList.Count < 50)
            {
                ImageDownloadUtil imgUtil = new ImageDownloadUtil();
                // The loop variable hides the selectItem field, which stays unchanged.
                foreach (ObjItem selectItem in objList)
                {
                    // Only image files whose path is shorter than 150 characters get a downloaded
                    // thumbnail; every other item gets a static icon addressed by relative URI.
                    if ((selectItem.ObjType == 1) && (FileSystemUtil.IsImageFormat(selectItem.ObjName)) && selectItem.ObjPath.Length < 150)
                    {
                        imgUtil.GetImageByType(selectItem, ImageSize.IconMiddle, CompleteGetThumbnail, apiUtil);
                    }
                    else
                    {
                        selectItem.ObjIcon = new BitmapImage(new Uri(UIUtil.GetIconUrlByObjItemAndSize(selectItem, ImageSize.IconMiddle), UriKind.Relative));
                    }
                }
            }
            else
            {
                ImageDownloadUtil imgUtil = new ImageDownloadUtil();

                foreach (ObjItem selectItem in objList)
                {
                    selectItem.ObjIcon = new BitmapImage(new Uri(UIUtil.GetIconUrlByObjItemAndSize(selectItem, ImageSize.IconMiddle), UriKind.Relative));
                }
                // Resetting ThisObjList and ThisListNum restarts the chain at index 0 for the new
                // listing; objList holds at least one item because only non-empty listings reach
                // here.
                ThisObjList = objList;
                ThisListNum = 0;
                ObjItem ThisItem = objList[ThisListNum];
                this.SetThumbToOneItem(ThisItem);
            }
        }

        /// <summary>
        /// 调用方法，显示图片
        /// </summary>
        /// <param name="fRet">待获取文件返回信息</param>
        private void CompleteGetThumbnail(FuncResult<ObjItem> fRet)
        {
            if (fRet.Result)
            {
                try
                {
                    // Decoding happens on the UI thread, where BitmapImage objects must be
                    // created.
                    Dispatcher.BeginInvoke(() =>
                    {
                        BitmapImage image = new BitmapImage();
                        try
                        {
                            // A stream that cannot be decoded as an image falls back to the static
                            // icon used for non-image items.
                            image.SetSource(fRet.GotDataToServer);
                        }
                        catch (Exception)
                        {

                            image.UriSource = new Uri(UIUtil.GetIconUrlByObjItemAndSize(fRet.ObjValue, ImageSize.IconMiddle), UriKind.Relative);
                        }
                        finally
                        {
                            // The finally block assigns the icon and releases the downloaded
                            // stream whether decoding worked or not.
                            fRet.ObjValue.ObjIcon = image;
                            fRet.GotDataToServer.Close();
                            fRet.GotDataToServer.Dispose();
                        }
                    });
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            else
            {
                // Failures show the message; status 1 steps back as a session timeout like the
                // other callbacks.
                Dispatcher.BeginInvoke(() =>
                {
                    MessageBox.Show(fRet.Description);
                    if (fRet.status == 1)
                    {
                        if (!PhoneApplicationService.Current.State.ContainsKey("SessionTimeOut"))
                        {
                            PhoneApplicationService.Current.State.Add("SessionTimeOut", true);
                        }
                        if (NavigationService.CanGoBack)
                        {
                            NavigationService.GoBack();
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 调用方法，显示更多图片
        /// </summary>
        /// <param name="fRet"></param>
        private void CompleteGetMoreThumbnail(FuncResult<ObjItem> fRet)
        {
            if (fRet.Result)
            {
                try
                {
                    Dispatcher.BeginInvoke(() =>
                    {
                        // After log off the chain ends here without touching the list.
                        if (Logoff)
                        {
                            return;
                        }
                        BitmapImage image = new BitmapImage();
                        try
                        {
                            image.SetSource(fRet.GotDataToServer);
                        }
                        catch (Exception)
                        {

                            image.UriSource = new Uri(UIUtil.GetIconUrlByObjItemAndSize(fRet.ObjValue, ImageSize.IconMiddle), UriKind.Relative);
                        }
                        finally
                        {
                            fRet.ObjValue.ObjIcon = image;
                            fRet.GotDataToServer.Close();
                            fRet.GotDataToServer.Dispose();
                            // Each finished image triggers the next request, so only one download
                            // runs at a time; e.g. with 60 items the chain stops after index 59.
                            if (ThisListNum < ThisObjList.Count - 1)
                            {
                                this.ThisListNum++;
                                ObjItem selectItem = ThisObjList[ThisListNum];
                                this.SetThumbToOneItem(selectItem);
                            }
                        }
                    });
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            else
            {
                Dispatcher.BeginInvoke(() =>
                {
                    MessageBox.Show(fRet.Description);
                    if (fRet.status == 1)
                    {
                        if (!PhoneApplicationService.Current.State.ContainsKey("SessionTimeOut"))
                        {
                            PhoneApplicationService.Current.State.Add("SessionTimeOut", true);
                        }
                        if (NavigationService.CanGoBack)
                        {
                            NavigationService.GoBack();
                        }
                    }
                    else if (ThisListNum < ThisObjList.Count - 1)
                    {
                        this.ThisListNum++;
                        this.SetThumbToOneItem(ThisObjList[ThisListNum]);
                    }
                });
            }
        }

        /// <summary>
        /// 迭代获取图片
        /// </summary>
        /// <param name="ThisItem">需要迭代获取图片的文件</param>
        private void SetThumbToOneItem(ObjItem ThisItem)
        {
            ImageDownloadUtil imgUtil = new ImageDownloadUtil();
            // Image files start a download whose callback continues the chain; any other item is
            // skipped at once by recursing to the next index.
            if ((ThisItem.ObjType == 1) && (FileSystemUtil.IsImageFormat(ThisItem.ObjName)))
            {
                imgUtil.GetImageByType(ThisItem, ImageSize.IconMiddle, CompleteGetMoreThumbnail, apiUtil);
            }
            else
            {
                // Logoff is checked here only for skipped items; for images it is checked in
                // CompleteGetMoreThumbnail.
                if (Logoff)
                {
                    return;
                }
                // ThisListNum stops advancing at Count - 1, which ends the chain when the last
                // item is not an image.
                if (this.ThisListNum < this.ThisObjList.Count - 1)
                {
                    this.ThisListNum++;
                    ObjItem selectItem = ThisObjList[ThisListNum];
                    this.SetThumbToOneItem(selectItem);
                }
            }
        }
    }
}
