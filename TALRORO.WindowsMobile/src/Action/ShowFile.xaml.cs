/*
 * Shows the detail page for one cloud item, either a file picked from a list of paths that the
 * user can swipe through, or a single folder. The constructor reads app-wide
 * PhoneApplicationService state to choose the mode ("1" file list, "0" folder) and asks the server
 * for the item's detail. The shared callback stores ThisItem, loads a preview image or an icon,
 * fills the ShowDetail control and adjusts the three application bars (ViewMod, DetailMod,
 * EditMod) that the page swaps between. A swipe plays a leave animation; when it completes, the
 * page moves itemIndex and fetches the next item, and the fetch callback plays the arrive
 * animation chosen by animationDirection. The open/download button routes by file format to a
 * prompt pop-up, the web browser, or a quota check followed by a download into isolated storage
 * and navigation to OpenFile.xaml.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using TALRORO.Common;
using TALRORO.Common.DataAccess;
using TALRORO.Common.Util;
using TALRORO.WindowsMobile.Resource;
using TALRORO.WindowsMobile.SubModule;
using TALRORO.WindowsMobileLibrary;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;

namespace TALRORO.WindowsMobile.Action
{
    public partial class ShowFile : PhonePageBase
    {
        /// <summary>
        /// Position of the shown file in itemList; stays -1 in folder mode or when the list keys
        /// are missing, and SettingItemListCallback uses that to skip list updates.
        /// </summary>
        private int itemIndex = -1;
        /// <summary>
        /// Mode string from state "transferControlType": "1" browses a list of file paths, "0"
        /// shows one folder; any other value leaves the page without a fetch.
        /// </summary>
        private string type;  
        /// <summary>
        /// Set only in GetFolderFileDetailComplete on success; download, permission and toolbar
        /// code all read it afterwards.
        /// </summary>
        private ObjItem ThisItem;
        /// <summary>
        /// File paths taken from state "PathList"; a rename replaces the entry at itemIndex so
        /// swiping back loads the new path.
        /// </summary>
        private List<string> itemList;
        /// <summary>
        /// Set just before the leave animation starts and read when the next item has loaded, to
        /// pick the matching arrive animation.
        /// </summary>
        private bool animationDirection;//动画方向，true向右滑动，false向左滑动
        /// <summary>
        /// -1 when state has no "thisshareID"; passed as a string to the prompt pop-ups and to the
        /// open-URL builder.
        /// </summary>
        private long ThisFolderShareID;       
        public ShowFile()
        {
            InitializeComponent();            
            // Start with the view-mode bar so the page has a bar before any detail arrives.
            ViewModeChangeEventBending();
            // After ShowDetail renames the item, the new path is written back into itemList at the
            // current index.
            this.ShowDetail.SettingNewPath = new Action<string>(this.SettingItemListCallback);
            // Lets ShowDetail reload the current item's detail through the same logic the refresh
            // button uses.
            this.ShowDetail.GetFolderBeforeEdit = new Func<int>(this.ShowItemDetail);
            // On an error inside ShowDetail the page simply goes back if it can.
            this.ShowDetail.ErrorBack = new Action<int>(delegate(int i)
            {
                if (base.NavigationService.CanGoBack)
                {
                    base.NavigationService.GoBack();
                }
            });

            // The stored value must be a boxed long for this unboxing cast to succeed.
            if (PhoneApplicationService.Current.State.ContainsKey("thisshareID"))
            {
                ThisFolderShareID = (long)PhoneApplicationService.Current.State["thisshareID"];
            }
            else
            {
                ThisFolderShareID = -1;
            }

            if (PhoneApplicationService.Current.State.ContainsKey("transferControlType"))
            {
                type = PhoneApplicationService.Current.State["transferControlType"].ToString();
                if (type.Equals("1"))
                {
                    // Both keys are needed; without them no fetch happens and itemIndex stays -1.
                    if (PhoneApplicationService.Current.State.ContainsKey("thisselectNum") && PhoneApplicationService.Current.State.ContainsKey("PathList"))
                    {
                        // itemIndex must lie inside itemList, since it indexes the list directly
                        // on the next lines.
                        itemIndex = Convert.ToInt32(PhoneApplicationService.Current.State["thisselectNum"]);
                        itemList = PhoneApplicationService.Current.State["PathList"] as List<string>;
                        GetFileDetail(itemList[itemIndex]);                        
                        // Lets ShowDetail show the position, e.g. index 2 of a 5-item list.
                        this.ShowDetail.SetPageInfo(itemIndex, itemList.Count);
                    }
                }
                else if (type.Equals("0"))
                {
                    // Folder mode has nothing to swipe to, so horizontal scrolling is turned off;
                    // the swipe handler also returns early for "0".
                    this.ScrollPlace.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                    string aimPath = PhoneApplicationService.Current.State["transferControl"].ToString();
                    GetFolderDetail(aimPath);
                    // Folder mode hides the position info that file mode shows.
                    ShowDetail.ClosePageInfoForFolder();
                }
            }
            // Applies localized texts to the buttons of all three bars.
            GetToolBarTxt();
        }

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            // Saving the current index back into state lets the previous page (or a re-created
            // page) know which file the user swiped to.
            if (type.Equals("1"))
            {
                PhoneApplicationService.Current.State["thisselectNum"] = itemIndex;
            }
            // An open pop-up is closed so it does not stay over the next page.
            if (pop.IsOpen)
            {
                PopBarClose();
            }
            base.OnNavigatingFrom(e);
        }

        /// <summary>
        /// The button indexes are fixed positions in the XAML bars: ViewMod is refresh, detail,
        /// download; DetailMod is refresh, view, edit, download; EditMod is OK, cancel. The
        /// permission and format methods below rely on the same positions (ViewMod[2],
        /// DetailMod[2], DetailMod[3]).
        /// </summary>
        private void GetToolBarTxt()
        {
            (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["ViewMod"]).Buttons[0] as ApplicationBarIconButton).Text = TALRORO.WindowsMobile.Resource.AppResource.toolbarBtnRefresh;
            (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["ViewMod"]).Buttons[1] as ApplicationBarIconButton).Text = TALRORO.WindowsMobile.Resource.AppResource.toolbarDetail;
            (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["ViewMod"]).Buttons[2] as ApplicationBarIconButton).Text = TALRORO.WindowsMobile.Resource.AppResource.toolbarDownload;

            (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["DetailMod"]).Buttons[0] as ApplicationBarIconButton).Text = TALRORO.WindowsMobile.Resource.AppResource.toolbarBtnRefresh;
            (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["DetailMod"]).Buttons[1] as ApplicationBarIconButton).Text = TALRORO.WindowsMobile.Resource.AppResource.toolbarView;
            (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["DetailMod"]).Buttons[2] as ApplicationBarIconButton).Text = TALRORO.WindowsMobile.Resource.AppResource.toolbarBtnEdit;
            (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["DetailMod"]).Buttons[3] as ApplicationBarIconButton).Text = TALRORO.WindowsMobile.Resource.AppResource.toolbarDownload;

            (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["EditMod"]).Buttons[0] as ApplicationBarIconButton).Text = TALRORO.WindowsMobile.Resource.AppResource.toolbarBtnOK;
            (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["EditMod"]).Buttons[1] as ApplicationBarIconButton).Text = TALRORO.WindowsMobile.Resource.AppResource.toolbarBtnCancle;
        }

        /// <summary>
        /// Shared by the refresh button and ShowDetail.GetFolderBeforeEdit; the result is always 0
        /// and exists only to fit Func&lt;int&gt;.
        /// </summary>
        private int ShowItemDetail()
        {
            if (type.Equals("1"))
            {
                GetFileDetail(itemList[itemIndex]);
            }
            else if (type.Equals("0"))
            {
                // Folder mode rebuilds the path from the parent of the original path plus the name
                // ShowDetail currently holds, so after a rename the reload targets the renamed
                // folder.
                string strPath=PhoneApplicationService.Current.State["transferControl"].ToString();
                string aimPath = FileSystemUtil.GetParnetFolderPath(strPath);
                // Avoids a doubled separator: a parent of "\\" gives "\\NewName", while a parent
                // of "\\Docs" gives "\\Docs\\NewName".
                if (aimPath.EndsWith("\\"))
                {
                    aimPath += ShowDetail.FileFolderName;
                }
                else
                {
                    aimPath += "\\" + ShowDetail.FileFolderName;
                }
                GetFolderDetail(aimPath);
            }
            return 0;
        }

        public void SettingItemListCallback(string newPath)
        {
            // In folder mode there is no list to update.
            if (itemIndex < 0)
            {
                return;
            }
            itemList[itemIndex] = newPath;
        }
        /// <summary>
        /// Files enable DetailMod[3] here; CheckAndControlAppBarPurview may disable it again once
        /// permissions are known. The progress pop-up opened here is closed by the completion
        /// callback or by CompleteGetPreview.
        /// </summary>
        private void GetFileDetail(string itemPath)
        {
            (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["DetailMod"]).Buttons[3] as ApplicationBarIconButton).IsEnabled = true;
            ControlBase context_ = new ProgressBarPopUpContext();
            base.PopBarOpen(context_);
            base.apiUtil.APIGetFileDetail(itemPath, new Action<FuncResult<ObjItem>>(GetFolderFileDetailComplete));
        }

        /// <summary>
        /// Folders disable DetailMod[3] because there is nothing to open or download; both fetches
        /// share GetFolderFileDetailComplete as their callback.
        /// </summary>
        private void GetFolderDetail(string folderPath)
        {            
            (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["DetailMod"]).Buttons[3] as ApplicationBarIconButton).IsEnabled = false;
            ControlBase context_ = new ProgressBarPopUpContext();
            base.PopBarOpen(context_);
            base.apiUtil.APIGetFolderDetail(folderPath, new Action<FuncResult<ObjItem>>(GetFolderFileDetailComplete));
        }

        private void GetFolderFileDetailComplete(FuncResult<ObjItem> fRet)
        {
            // The API callback may arrive off the UI thread, so every UI change is marshalled
            // through the Dispatcher.
            if (fRet.Result)
            {
                this.Dispatcher.BeginInvoke(delegate
                {
                    ThisItem = fRet.ObjValue;
                    // The permission comes from the app state "permission" key and overwrites
                    // whatever the server returned; the permission checks for the toolbar read
                    // this value.
                    ThisItem.Permission = Convert.ToInt32(PhoneApplicationService.Current.State["permission"]);
                    // A preview is fetched only for files (ObjType 1) with an image name and a
                    // path under 150 characters; everything else gets a static icon, and in that
                    // case the pop-up is closed and the arrive animation started right here
                    // instead of in CompleteGetPreview.
                    if (ThisItem.ObjType ==1
                        && FileSystemUtil.IsImageFormat(ThisItem.ObjName)
                        && ThisItem.ObjPath.Length < 150)
                    {
                        GetPreview();
                    }
                    else
                    {
                        ShowDetail.PreviewImage.Source =new BitmapImage(new Uri(TALRORO.Common.Util.UIUtil.GetIconUrlByObjItemAndSize(ThisItem, ImageSize.MEDIUM_ICON), UriKind.Relative));                        
                        base.PopBarClose();
                        // True after a swipe to the next item, false after a swipe to the previous
                        // one.
                        if (animationDirection)
                        {
                            MoveRightOver.Begin();
                        }
                        else
                        {
                            MoveLeftOver.Begin();
                        }
                    }
                    // These steps run for both branches, so the details and toolbar update before
                    // any preview image arrives.
                    ShowDetail.setFileFolderData(ThisItem);
                    // Runs before GetChangeViewToolBarBtn, so for folders the latter's disabling
                    // of ViewMod[2] and DetailMod[3] wins over the permission result.
                    CheckAndControlAppBarPurview();
                    GetChangeViewToolBarBtn(ThisItem);
                    // Resets the horizontal offset left by the swipe so the new item starts at the
                    // left edge.
                    this.ScrollPlace.ScrollToHorizontalOffset(0);                    
                });
            }
            else
            {
                this.Dispatcher.BeginInvoke(delegate
                {
                    base.PopBarClose();
                    MessageBox.Show(fRet.Description);
                    // Status 1 records a "SessionTimeOut" flag in state; the ContainsKey check
                    // prevents Add from throwing on a duplicate key. Any failure then leaves the
                    // page.
                    if (fRet.status == 1 && !PhoneApplicationService.Current.State.ContainsKey("SessionTimeOut"))
                    {
                        PhoneApplicationService.Current.State.Add("SessionTimeOut", true);
                    }
                    if (base.NavigationService.CanGoBack)
                    {
                        base.NavigationService.GoBack();
                    }
                });
            }
        }

        private void MoveAnimationOver_Completed(object sender, EventArgs e)
        {
           
            // Stopping a storyboard releases the values it animated, so after the arrive animation
            // the content returns to its base position ready for the next swipe.
            this.MoveLeftOver.Stop();
            this.MoveRightOver.Stop();
        }

        /// <summary>
        /// 详细信息模式
        /// </summary>
        private void DetailModeChangeEventBending()
        {
            // The three mode methods swap base.ApplicationBar among the same three resource
            // instances, so changes made to a bar's buttons persist across swaps; each bar is
            // forced visible.
            base.ApplicationBar = (Microsoft.Phone.Shell.ApplicationBar)base.Resources["DetailMod"];
            if (!base.ApplicationBar.IsVisible)
            {
                base.ApplicationBar.IsVisible = true;
            }
        }

        private void EditModeChangeEventBending()
        {
            base.ApplicationBar = (Microsoft.Phone.Shell.ApplicationBar)base.Resources["EditMod"];
            if (!base.ApplicationBar.IsVisible)
            {
                base.ApplicationBar.IsVisible = true;
            }
        }

        private void ViewModeChangeEventBending()
        {
            base.ApplicationBar = (Microsoft.Phone.Shell.ApplicationBar)base.Resources["ViewMod"];
            if (!base.ApplicationBar.IsVisible)
            {
                base.ApplicationBar.IsVisible = true;
            }
        }

        #region Downloaad
        private void StartDownload()
        {
            // Only the store is scoped by this using block; the file stream is handed to the API
            // and closed by CompleteDownLoad on success.
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                ProgressBarUpDownLoad context_ = new ProgressBarUpDownLoad(TALRORO.WindowsMobile.Resource.AppResource.DownLoadwaiting);
                base.PopBarOpen(context_);
                // One cache file per customer, reused for every download: customer 42 and an
                // extension of ".pdf" give "42\\Cache\\ThisFile.pdf".
                string ectExtension = FileSystemUtil.GetFileExtension(ThisItem.ObjName);
                string CustomerFolder = ThisItem.CustomerID.ToString();
                if (!store.DirectoryExists(CustomerFolder + "\\Cache"))
                {
                    store.CreateDirectory(CustomerFolder + "\\Cache");
                }

                // The previous download is deleted so FileMode.Create starts from an empty file.
                if (store.FileExists(CustomerFolder + "\\Cache\\ThisFile" + ectExtension))
                {
                    store.DeleteFile(CustomerFolder + "\\Cache\\ThisFile" + ectExtension);
                }
                IsolatedStorageFileStream isoFileStream = new IsolatedStorageFileStream(CustomerFolder + "\\Cache\\ThisFile" + ectExtension, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, store);
                // The cache path is stored so the opening page can find the downloaded file.
                PhoneApplicationService.Current.State["ShowFileStreamPath"] = CustomerFolder + "\\Cache\\ThisFile" + ectExtension;
                // Progress goes to GetProGressInfo and the result to CompleteDownLoad; both may
                // run off the UI thread.
                base.apiUtil.APIDownloadImg(ThisItem, isoFileStream, "", new Action<ProgressInfo>(GetProGressInfo), new Action<FuncResult<ObjItem>>(CompleteDownLoad));
            }
        }

        /// <summary>
        /// Assumes pop.Child is the ProgressBarUpDownLoad that StartDownload opened; the cast gives
        /// null if another pop-up has replaced it.
        /// </summary>
        public void GetProGressInfo(ProgressInfo bar)
        {
            this.Dispatcher.BeginInvoke(delegate
            {                
                (this.pop.Child as ProgressBarUpDownLoad).SetProgressInfo(bar);
            });
        }

        private void CompleteDownLoad(FuncResult<ObjItem> fRet)
        {
            // On success the returned stream is closed before navigating so the opening page can
            // read the finished file; on failure the user stays on this page.
            if (fRet.Result)
            {
                this.Dispatcher.BeginInvoke(delegate
                {
                    fRet.GotDataToServer.Close();
                    fRet.GotDataToServer.Dispose();
                    base.PopBarClose();
                    SetShowFile();
                });
            }
            else
            {
                this.Dispatcher.BeginInvoke(delegate
                {
                    base.PopBarClose();
                    MessageBox.Show(fRet.Description);
                });
            }
        }

        /// <summary>
        /// Hands ThisItem to OpenFile.xaml through state "ShowFileObject" since navigation URIs
        /// carry no objects.
        /// </summary>
        private void SetShowFile()
        {
            PhoneApplicationService.Current.State["ShowFileObject"] = ThisItem;
            this.NavigationService.Navigate(new Uri("/Action/OpenFile.xaml", UriKind.Relative));
        } 
        #endregion

        private void GetPreview()
        {
            // Fetches the medium-size preview; CompleteGetPreview closes the progress pop-up and
            // starts the arrive animation.
            ImageDownloadUtil utilForImg = new ImageDownloadUtil();
            utilForImg.GetImageByType(ThisItem, ImageSize.MEDIUM_ICON, new Action<FuncResult<ObjItem>>(CompleteGetPreview), base.apiUtil);
        }

        private void CompleteGetPreview(FuncResult<ObjItem> fRet)
        {
            if (fRet.Result)
            {
                this.Dispatcher.BeginInvoke(delegate
                {
                    BitmapImage imageForSource = new BitmapImage();
                    try
                    {
                        // If the returned data can't be decoded, the catch falls back to the
                        // item's icon; the finally block still runs after that return, so the
                        // image is assigned, the stream closed, the pop-up closed and the
                        // animation started in both cases.
                        imageForSource.SetSource(fRet.GotDataToServer);
                    }
                    catch (System.Exception)
                    {
                        imageForSource.UriSource = new Uri(TALRORO.Common.Util.UIUtil.GetIconUrlByObjItemAndSize(fRet.ObjValue, ImageSize.MEDIUM_ICON), UriKind.Relative);
                        return;
                    }
                    finally
                    {
                        ShowDetail.PreviewImage.Source = imageForSource;
                        fRet.GotDataToServer.Close();
                        fRet.GotDataToServer.Dispose();
                        base.PopBarClose();
                        if (animationDirection)
                        {
                            MoveRightOver.Begin();
                        }
                        else
                        {
                            MoveLeftOver.Begin();
                        }
                    }
                });
            }
            else
            {
                // A failed preview is handled like a failed detail fetch: message, optional
                // "SessionTimeOut" flag, then back.
                this.Dispatcher.BeginInvoke(delegate
                {
                    base.PopBarClose();
                    MessageBox.Show(fRet.Description);
                    if (fRet.status == 1 && !PhoneApplicationService.Current.State.ContainsKey("SessionTimeOut"))
                    {
                        PhoneApplicationService.Current.State.Add("SessionTimeOut", true);
                    }
                    if (base.NavigationService.CanGoBack)
                    {
                        base.NavigationService.GoBack();
                    }
                });
            }
        }

        public bool CheckInfo()
        {
            // An empty name is rejected first, then a name FileSystemUtil considers invalid; false
            // keeps the page in edit mode.
            if (this.ShowDetail.DetailName.Text == "")
            {
                MessageBox.Show(TALRORO.WindowsMobile.Resource.AppResource.NullForFolderName);
                return false;
            }
            if (!FileSystemUtil.IsAvailableName(this.ShowDetail.DetailName.Text))
            {
                MessageBox.Show(TALRORO.WindowsMobile.Resource.AppResource.InvalidNewName);
                return false;
            }
            return true;
        }

        #region AppBar
        private void ApplicationBarIconButton_Refesh_Click(object sender, EventArgs e)
        {
            ShowItemDetail();
        }

        private void ApplicationBarIconButton_EditMod_Click(object sender, EventArgs e)
        {
            // Edit mode blocks swiping so the name box can't be scrolled away mid-edit.
            this.ScrollPlace.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            EditModeChangeEventBending();
            this.ShowDetail.ForEditTransition();
        }

        private void ApplicationBarIconButton_DownLoad_Click(object sender, EventArgs e)
        {
            // A path starting with two backslashes sets localFileFlag, which is passed on to the
            // prompts and the URL builder.
            bool localFileFlag = ThisItem.ObjPath.StartsWith(@"\\");
            string ThisShareId = ThisFolderShareID.ToString();
            // The format checks run in order: office or text, then multimedia, then HTML, then
            // everything else, so a name matching several checks takes the first branch.
            if (FileSystemUtil.IsOfficeFormat(ThisItem.ObjName) || FileSystemUtil.IsTxtFormat(ThisItem.ObjName))
           {                
                                                
                    long objectID=ThisItem.ObjID;
                    PopupPrompt context = new PopupPrompt(objectID.ToString(), localFileFlag, ThisShareId);
                    base.PopBarOpen(context);                                                
            }
            else if (FileSystemUtil.IsMultimediaFormatForWindowsPhone(ThisItem.ObjName))
            {               
                    long objectID = ThisItem.ObjID;
                    PopupPrompt context = new PopupPrompt(objectID.ToString(), ThisItem.ObjName, localFileFlag, ThisShareId);
                    base.PopBarOpen(context);               
            }
            else if (FileSystemUtil.IsHtmlFormat(ThisItem.ObjName))
            {
                // HTML files are opened in the phone's web browser at the URL built from the item
                // ID, name, flag and share ID.
                WebBrowserTask webBrowserTask = new WebBrowserTask();
                webBrowserTask.URL = FileSystemUtil.GetOpenUrl(ThisItem.ObjID.ToString(), ThisItem.ObjName, localFileFlag, ThisShareId); ;
                webBrowserTask.Show();                
            }
            else
            {
                // Any other format is downloaded only after the account quota has been checked.
                GetAccountBalance();
            }
        }

        private void GetAccountBalance()
        {
            ControlBase context = new ProgressBarPopUpContext();
            base.PopBarOpen(context);
            base.apiUtil.APIGetAccountBalanceInfo(true, new Action<FuncResult<AccountBalance>>(GetAccountComplete));
        }

        private void GetAccountComplete(FuncResult<AccountBalance> fRet)
        {
            if (fRet.Result)
            {
                this.Dispatcher.BeginInvoke(delegate
                {
                    base.PopBarClose();
                    // Remaining quota must cover the whole file: max 1000, used 700 leaves 300, so
                    // a 300-byte file downloads and a 301-byte file shows NoDLBytes.
                    if ((fRet.ObjValue.MaxdownloadBytes - fRet.ObjValue.UsedDownloadBtye) >= this.ThisItem.ObjSize)
                    {
                        this.StartDownload();

                    }
                    else
                    {
                        MessageBox.Show(TALRORO.WindowsMobile.Resource.AppResource.NoDLBytes);
                    }
                });
            }
            else
            {
                this.Dispatcher.BeginInvoke(delegate
                {
                    base.PopBarClose();
                    MessageBox.Show(fRet.Description);
                    // Unlike detail and preview failures, this page only goes back when status is
                    // 1; other errors leave the user here.
                    if (fRet.status == 1)
                    {
                        if (!PhoneApplicationService.Current.State.ContainsKey("SessionTimeOut"))
                        {
                            PhoneApplicationService.Current.State.Add("SessionTimeOut", true);
                        }
                        if (base.NavigationService.CanGoBack)
                        {
                            base.NavigationService.GoBack();
                        }
                    }
                });
            }
        }

        private void ApplicationBar_OK_Click(object sender, EventArgs e)
        {
            // Invalid names keep the edit bar; the rename itself is done by
            // ShowDetail.EditFileFolder after the bar switches back to detail mode.
            if (CheckInfo())
            {
                DetailModeChangeEventBending();
                ShowDetail.EditFileFolder();
            }
        }

        private void ApplicationBar_Cancel_Click(object sender, EventArgs e)
        {
            // Cancel discards the edit in ShowDetail and returns to the detail bar without a
            // server call.
            ShowDetail.ForEditDoneOrCanel();
            DetailModeChangeEventBending();
        } 
        #endregion

        private void PhonePageBase_BackKeyPress(object sender, CancelEventArgs e)
        {
            // Back first closes an open pop-up, then leaves edit mode if the name box is enabled;
            // only otherwise does the default back navigation proceed.
            if (pop.IsOpen)
            {
                PopBarClose();
                e.Cancel = true;
            }
            else if (ShowDetail.DetailName.IsEnabled)
            {
                e.Cancel = true;
                ShowDetail.ForEditDoneOrCanel();
                DetailModeChangeEventBending();
            }
        }
        /// <summary>
        /// 根据权限限制工具栏按钮
        /// </summary>
        private void CheckAndControlAppBarPurview()
        {
            // Open/download buttons (ViewMod[2], DetailMod[3]) need OPEN permission and the edit
            // button (DetailMod[2]) needs EDIT, judged against the permission set from state in
            // GetFolderFileDetailComplete.
            if (ThisItem != null)
            {
                (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["ViewMod"]).Buttons[2] as ApplicationBarIconButton).IsEnabled = TALRORO.Common.Util.UIUtil.CheckPermission(this.ThisItem, PermissionActions.OPEN);
                (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["DetailMod"]).Buttons[2] as ApplicationBarIconButton).IsEnabled = TALRORO.Common.Util.UIUtil.CheckPermission(this.ThisItem, PermissionActions.EDIT);
                (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["DetailMod"]).Buttons[3] as ApplicationBarIconButton).IsEnabled = TALRORO.Common.Util.UIUtil.CheckPermission(this.ThisItem, PermissionActions.OPEN);
            }
        }
        /// <summary>
        /// 滑动手势
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollViewer_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            // Swipes are ignored in folder mode and in detail mode, where the scroll area is
            // locked.
            if (type.Equals("0")||this.ShowDetail.IsDetailMode)
            {
                return;
            }
            Point gap = e.TotalManipulation.Translation;
            // A drag over 200 pixels counts as a swipe: X of -250 at index 2 of 5 moves to index
            // 3, while at the last index nothing happens; X of +250 moves back unless the index is
            // 0.
            if (gap.X < -200)
            {
                if (this.itemIndex < (this.itemList.Count - 1))
                {
                    this.animationDirection = true;
                    this.MoveRightBegin.Begin();
                }
            }
            else if ((e.TotalManipulation.Translation.X > 200) && (this.itemIndex > 0))
            {
                this.animationDirection = false;
                this.MoveLeftBegin.Begin();
            }
        }

        private void GetChangeViewToolBarBtn(ObjItem ThisItem)
        {            
            // Sets the icon and text of ViewMod[2] and DetailMod[3] by file format, checking music
            // or video first, then image, office, HTML, and falling back to download. Folders
            // disable both buttons instead; this method never re-enables them.
            if (ThisItem.ObjType == 1)//文件
            {
                if (FileSystemUtil.IsMusicFormatForWindowsPhone(ThisItem.ObjName) || FileSystemUtil.IsVideoFormat(ThisItem.ObjName))
                {
                    (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["ViewMod"]).Buttons[2] as ApplicationBarIconButton).IconUri = new Uri("/Images/toolbarIcon/appbar.play.multimedia.png", UriKind.Relative);
                    (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["ViewMod"]).Buttons[2] as ApplicationBarIconButton).Text = TALRORO.WindowsMobile.Resource.AppResource.toolbarBtnPlay;

                    (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["DetailMod"]).Buttons[3] as ApplicationBarIconButton).IconUri = new Uri("/Images/toolbarIcon/appbar.play.multimedia.png", UriKind.Relative);
                    (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["DetailMod"]).Buttons[3] as ApplicationBarIconButton).Text = TALRORO.WindowsMobile.Resource.AppResource.toolbarBtnPlay;
                }
                else if (FileSystemUtil.IsImageFormat(ThisItem.ObjName))
                {
                    (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["ViewMod"]).Buttons[2] as ApplicationBarIconButton).IconUri = new Uri("/Images/toolbarIcon/appbar.view.original.png", UriKind.Relative);
                    (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["ViewMod"]).Buttons[2] as ApplicationBarIconButton).Text = TALRORO.WindowsMobile.Resource.AppResource.toolbarBtnOriginalImg;

                    (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["DetailMod"]).Buttons[3] as ApplicationBarIconButton).IconUri = new Uri("/Images/toolbarIcon/appbar.view.original.png", UriKind.Relative);
                    (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["DetailMod"]).Buttons[3] as ApplicationBarIconButton).Text = TALRORO.WindowsMobile.Resource.AppResource.toolbarBtnOriginalImg;
                }
                else if (FileSystemUtil.IsOfficeFormat(ThisItem.ObjName))
                {
                    (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["ViewMod"]).Buttons[2] as ApplicationBarIconButton).IconUri = new Uri("/Images/toolbarIcon/appbar.open.office.png", UriKind.Relative);
                    (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["ViewMod"]).Buttons[2] as ApplicationBarIconButton).Text = TALRORO.WindowsMobile.Resource.AppResource.toolbarBtnOpen;

                    (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["DetailMod"]).Buttons[3] as ApplicationBarIconButton).IconUri = new Uri("/Images/toolbarIcon/appbar.open.office.png", UriKind.Relative);
                    (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["DetailMod"]).Buttons[3] as ApplicationBarIconButton).Text = TALRORO.WindowsMobile.Resource.AppResource.toolbarBtnOpen;
                }
                else if (FileSystemUtil.IsHtmlFormat(ThisItem.ObjName))
                {

                    (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["ViewMod"]).Buttons[2] as ApplicationBarIconButton).IconUri = new Uri("/Images/toolbarIcon/appbar.open.html.png", UriKind.Relative);
                    (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["ViewMod"]).Buttons[2] as ApplicationBarIconButton).Text = TALRORO.WindowsMobile.Resource.AppResource.toolbarBtnOpen;

                    (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["DetailMod"]).Buttons[3] as ApplicationBarIconButton).IconUri = new Uri("/Images/toolbarIcon/appbar.open.html.png", UriKind.Relative);
                    (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["DetailMod"]).Buttons[3] as ApplicationBarIconButton).Text = TALRORO.WindowsMobile.Resource.AppResource.toolbarBtnOpen;
                }
                else
                {
                    (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["ViewMod"]).Buttons[2] as ApplicationBarIconButton).IconUri = new Uri("/Images/toolbarIcon/appbar.download.rest.png", UriKind.Relative);
                    (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["ViewMod"]).Buttons[2] as ApplicationBarIconButton).Text = TALRORO.WindowsMobile.Resource.AppResource.toolbarDownload;

                    (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["DetailMod"]).Buttons[3] as ApplicationBarIconButton).IconUri = new Uri("/Images/toolbarIcon/appbar.download.rest.png", UriKind.Relative);
                    (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["DetailMod"]).Buttons[3] as ApplicationBarIconButton).Text = TALRORO.WindowsMobile.Resource.AppResource.toolbarDownload;
                }
            }
            else if (ThisItem.ObjType == 0)
            {
                (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["ViewMod"]).Buttons[2] as ApplicationBarIconButton).IsEnabled = false;
                (((Microsoft.Phone.Shell.ApplicationBar)base.Resources["DetailMod"]).Buttons[3] as ApplicationBarIconButton).IsEnabled = false;
            }
        }
      
        #region 动画
        private void MoveLeftBegin_Completed(object sender, EventArgs e)
        {
            // Bounds were checked before the leave animation started, so the index stays inside
            // the list; the arrive animation starts when the fetch completes.
            this.itemIndex--;
            GetFileDetail(itemList[itemIndex]);            
            this.ShowDetail.SetPageInfo(this.itemIndex, this.itemList.Count);
        }

        private void MoveRightBegin_Completed(object sender, EventArgs e)
        {
            // Mirrors MoveLeftBegin_Completed in the other direction.
            this.itemIndex++;
            GetFileDetail(itemList[itemIndex]);            
            this.ShowDetail.SetPageInfo(this.itemIndex, this.itemList.Count);
        }

        private void icnToDetail_Click(object sender, EventArgs e)
        {
            // Detail mode locks horizontal scrolling, matching the IsDetailMode check that blocks
            // swipes.
            this.ScrollPlace.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            DetailModeChangeEventBending();
            this.ShowDetail.DetailMode();
        }

        private void icnToView_Click(object sender, EventArgs e)
        {
            // Returning to view mode unlocks horizontal scrolling so swiping works again.
            this.ScrollPlace.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            ViewModeChangeEventBending();
            this.ShowDetail.ViewMode();
        } 
        #endregion
    }
}
