/*
 * Shows a file whose ObjItem and isolated-storage path a previous page placed in
 * PhoneApplicationService state. Formats flagged as unsupported are decoded with ImageTools' BMP
 * and GIF decoders into OtherImg. Supported images are loaded into imgContent through a
 * BitmapImage, and anything else shows a failure text. The app bar can save the file to the media
 * library on a background thread, which posts its UI updates back through the Dispatcher, or it
 * can go back. Rotating the page resizes whichever control is visible, using the sizes captured at
 * load. Leaving the page removes both state keys and closes any open popup.
 */
using System;
using System.IO.IsolatedStorage;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Media.Imaging;
using Microsoft.Xna.Framework.Media;
using ImageTools.IO;
using ImageTools.IO.Bmp;
using ImageTools.IO.Gif;
using ImageTools;
using ImageTools.Controls;
using TALRORO.Common.DataAccess;

namespace TALRORO.WindowsMobile.Action
{
    public partial class OpenFile : TALRORO.WindowsMobileLibrary.PhonePageBase
    {
        /// <summary>
        /// Metadata of the shown file: ObjName drives every format check and is the name given to
        /// the saved picture, and ObjSize is checked against the size limit.
        /// </summary>
        private ObjItem item;
        /// <summary>
        /// Isolated-storage path of the file's content. Each display or save reopens the file from
        /// this path.
        /// </summary>
        private string streamPath;
        /// <summary>
        /// Portrait size of the visible control, captured when the content is shown and restored
        /// when the page rotates back to portrait.
        /// </summary>
        private double contentWidth;
        private double contentHeight;


        public OpenFile()
        {
            this.InitializeComponent();
            // Sets button texts by index, so this relies on the XAML order: button 0 moves to
            // gallery and button 1 cancels.
            GetToolBarTxt();
        }
        /// <summary>
        /// 取得本地化语言
        /// </summary>
        private void GetToolBarTxt()
        {
            (this.ApplicationBar.Buttons[0] as ApplicationBarIconButton).Text = TALRORO.WindowsMobile.Resource.AppResource.toolbarBtnMoveGallery;
            (this.ApplicationBar.Buttons[1] as ApplicationBarIconButton).Text = TALRORO.WindowsMobile.Resource.AppResource.toolbarBtnCancle;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Content is reloaded on every navigation to the page, before the base handler runs.
            GetForDownload();
            base.OnNavigatedTo(e);
        }
        /// <summary>
        /// 大图片情况下的“移动至相册”按钮的状态改变
        /// </summary>
        protected void IsBigPictureChangeAppBarBtn()
        {
            // The limit is 15 * 1024 * 1024 = 15,728,640 bytes. A 20 MB file exceeds it, so button
            // 0 (move to gallery) is disabled.
            if (item.ObjSize > 15 * 1024 * 1024)
            {
                (this.ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = false;
            }
        }
        /// <summary>
        /// 显示指定类型的文件
        /// </summary>
        private void GetForDownload()
        {
            // Both keys must be present. If either one is missing there is nothing to show, so the
            // else branch goes back.
            if (PhoneApplicationService.Current.State.ContainsKey("ShowFileObject")
                && PhoneApplicationService.Current.State.ContainsKey("ShowFileStreamPath"))
            {
                item = PhoneApplicationService.Current.State["ShowFileObject"] as ObjItem;
                streamPath = PhoneApplicationService.Current.State["ShowFileStreamPath"].ToString();

                #region 图片显示
                // Unsupported formats are shown by UnsupportImgeView. The app bar is then hidden,
                // so neither the move nor the cancel button is offered, and the return skips the
                // stream opened below.
                if (TALRORO.Common.Util.FileSystemUtil.IsUnSupportImageFormatForWindowsPhone7(item.ObjName))
                {  
                    //wp7不支持bmp和Gif格式的显示
                    UnsupportImgeView();

                    ApplicationBar.IsVisible=false;
                    return;
                }
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (IsolatedStorageFileStream fileStream = isoStore.OpenFile(streamPath, FileMode.Open, FileAccess.Read))
                    {
                        // A file that is neither unsupported nor supported falls through to the
                        // failure text in the else branch.
                        if (TALRORO.Common.Util.FileSystemUtil.IsSupportImageFormatForWindowsPhone7(item.ObjName))
                        {
                            BitmapImage bmp = new BitmapImage();
                            bmp.SetSource(fileStream);
                            imgContent.Source = bmp;
                            imgContent.Visibility = Visibility.Visible;
                            // Records the control's layout size now, so
                            // PhonePageBase_OrientationChanged can put it back after landscape
                            // overrides it with 800x480.
                            contentHeight = imgContent.Height;
                            contentWidth = imgContent.Width;
                            IsBigPictureChangeAppBarBtn();
                        } 
                        #endregion
                        else
                        {
                            txtContent.Text = TALRORO.WindowsMobile.Resource.AppResource.OpenFileFailedText;
                            contentHeight = txtContent.Height;
                            contentWidth = txtContent.Width;
                            txtContent.Visibility = Visibility.Visible;
                            ApplicationBar.IsVisible=false;
                        }
                        fileStream.Close();
                        fileStream.Dispose();
                    }
                }
            }
            else
            {
                // With no state to display, the page leaves if it can; otherwise it stays empty.
                if (this.NavigationService.CanGoBack)
                {
                    this.NavigationService.GoBack();
                }
            }
        }
        /// <summary>
        /// 移动至相册
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            // Formats rejected for the gallery only show a message; no thread is started and
            // nothing is saved.
            if (TALRORO.Common.Util.FileSystemUtil.IsUnsupportedFormatToGallary(item.ObjName))
            {
                MessageBox.Show(TALRORO.WindowsMobile.Resource.AppResource.GallaryUnSupport);
            }
            else
            {
                // The save runs off the UI thread. Every UI action (popup, message boxes,
                // navigation) is posted back with Dispatcher.BeginInvoke.
                var thread = new System.Threading.Thread(() =>
                {
                    // Opening the popup is only queued, so it can appear after the save has
                    // already started.
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        WindowsMobile.SubModule.ProgressBarPopUpContext proContext = new SubModule.ProgressBarPopUpContext();
                        base.PopBarOpen(proContext);
                    });
                    try
                    {
                        using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            using (IsolatedStorageFileStream fileStream = isoStore.OpenFile(streamPath, FileMode.Open, FileAccess.Read))
                            {
                                try
                                {
                                    MediaLibrary mediaLibrary = new MediaLibrary();
                                    // Rewinds to the first byte so SavePicture reads the whole
                                    // file.
                                    fileStream.Seek(0, System.IO.SeekOrigin.Begin);
                                    mediaLibrary.SavePicture(item.ObjName, fileStream);
                                    fileStream.Close();
                                    fileStream.Dispose();
                                    // On success the popup is not closed here. OnNavigatedFrom
                                    // closes it when GoBack leaves the page.
                                    this.Dispatcher.BeginInvoke(() =>
                                    {
                                        MessageBox.Show(TALRORO.WindowsMobile.Resource.AppResource.MoveGalleryComplete);
                                        if (this.NavigationService.CanGoBack)
                                        {
                                            this.NavigationService.GoBack();
                                        }
                                    });
                                }
                                catch (Exception ex)
                                {
                                    this.Dispatcher.BeginInvoke(() =>
                                    {
                                        PopBarClose();
                                        MessageBox.Show(TALRORO.WindowsMobile.Resource.AppResource.ErrorText);
                                    });
                                    // The rethrown exception is caught by the outer catch, which
                                    // posts a second PopBarClose. So a failed save queues two
                                    // closes and one error message.
                                    throw ex;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Keeps the exception from escaping the thread. Failures while opening the
                        // store or the file only close the popup, with no message.
                        this.Dispatcher.BeginInvoke(() =>
                        {
                            PopBarClose();
                        });
                    }
                });
                thread.Start();
            }
        }


        /// <summary>
        /// 界面离开时
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // Clearing both keys means a later visit without fresh entries goes back instead of
            // showing this file again.
            PhoneApplicationService.Current.State.Remove("ShowFileObject");
            PhoneApplicationService.Current.State.Remove("ShowFileStreamPath");

            // Closes the popup only when the base page's pop is set, for example after leaving
            // during a save.
            if(this.pop!=null)
                base.PopBarClose();
            base.OnNavigatedFrom(e);
        }

        /// <summary>
        /// 取消并返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ApplicationBarIconButton_Click_1(object sender, EventArgs e)
        {
            // Cancel button: goes back when there is a previous page, otherwise does nothing.
            if (this.NavigationService.CanGoBack)
            {
                this.NavigationService.GoBack();
            }
        }
        //canvas界面大小
        private void PhonePageBase_OrientationChanged(object sender, OrientationChangedEventArgs e)
        {
            // In landscape the system tray is hidden and the visible control is set to 800x480.
            // The image also gets a 72 right margin; the text control keeps its margin.
            if (e.Orientation == PageOrientation.LandscapeLeft || e.Orientation == PageOrientation.LandscapeRight)
            {
                SystemTray.IsVisible = false;
                if (imgContent.Visibility == Visibility.Visible)
                {
                    imgContent.Margin = new Thickness(0, 0, 72, 0);
                    imgContent.Width = 800;
                    imgContent.Height = 480;
                }
                else if (txtContent.Visibility == Visibility.Visible)
                {
                    txtContent.Width = 800;
                    txtContent.Height = 480;
                }
            }
            else
            {
                // In portrait the tray returns, the image margin moves to 72 at the bottom, and
                // the sizes captured at load are restored.
                SystemTray.IsVisible = true;
                if (imgContent.Visibility == Visibility.Visible)
                {
                    imgContent.Margin = new Thickness(0, 0, 0, 72);
                    imgContent.Width = contentWidth;
                    imgContent.Height = contentHeight;
                }
                else if (txtContent.Visibility == Visibility.Visible)
                {
                    txtContent.Width = contentWidth;
                    txtContent.Height = contentHeight;
                }
            }
        }
        /// <summary>
        /// 当显示的图片格式是wp7不支持时，调用另外的控件进行显示
        /// </summary>
        private void UnsupportImgeView()
        {
            // The stream is opened without a using block and is still open when the method
            // returns, while the ExtendedImage holds it as its source.
            IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();
            IsolatedStorageFileStream fileStream = isoStore.OpenFile(streamPath, FileMode.Open, FileAccess.Read);
            // The BMP and GIF decoders are registered with ImageTools before SetSource, so
            // ExtendedImage can decode these formats.
            Decoders.AddDecoder<BmpDecoder>();
            Decoders.AddDecoder<GifDecoder>();
            ExtendedImage img = new ExtendedImage();
            img.SetSource(fileStream);
            OtherImg.Source = img;
            OtherImg.Visibility= Visibility.Visible;
        }
    }
}
