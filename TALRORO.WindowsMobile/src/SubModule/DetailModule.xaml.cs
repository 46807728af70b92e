/*
 * Shows one file or folder record bound as an ObjItem, switches between a picture view and a
 * detail view, and lets the user edit the name, caption and description. setFileFolderData must
 * run first, because the edit methods read the item from fileDataPlace.DataContext.
 * ForEditTransition enables the fields and stores the extension. EditFileFolder writes the fields
 * back to the item and sends the edit through apiUtil. EditComplete then reports the result,
 * leaves edit mode, and either passes the rebuilt path to the host through SettingNewPath and
 * GetFolderBeforeEdit or calls ErrorBack on failure.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using TALRORO.Common.DataAccess;
using TALRORO.Common.Util;
using TALRORO.WindowsMobile.Resource;
using Microsoft.Phone.Tasks;

namespace TALRORO.WindowsMobile.SubModule
{
    public partial class DetailModule : TALRORO.WindowsMobileLibrary.ControlBase
    {
        /// <summary>
        /// Host callbacks. After a successful edit, SettingNewPath receives the item's new full
        /// path and GetFolderBeforeEdit is then invoked; both must be set or the success handler
        /// throws. ErrorBack is called with 0 after a failed edit.
        /// </summary>
        public Action<string> SettingNewPath;
        public Action<int> ErrorBack;
        public Func<int> GetFolderBeforeEdit;
        /// <summary>是否在详情模式</summary>
        public bool IsDetailMode { get; private set; }
        /// <summary>
        /// Set from the bound item's name, and replaced with the edited name once an edit succeeds.
        /// </summary>
        public string FileFolderName { get; private set; }
        /// <summary>详情模块控件的构造函数</summary>
        public DetailModule()
        {
            InitializeComponent();
            IsDetailMode = false;
        }

        /// <summary>
        /// The extension is held here during editing so the user edits only the base name; it is
        /// empty for folders. It is appended again when the edit is sent and when the new name is
        /// built.
        /// </summary>
        private string ThisExtension;
        private string ThisFileName;
        /// <summary>
        /// Parent folder of the edited item, captured before the API call and extended with the new
        /// name once the call succeeds.
        /// </summary>
        private string ThisParentPath;
        #region 编辑

        /// <summary>进入文件编辑模式</summary>
        public void ForEditTransition()
        {
            ObjItem item = (fileDataPlace.DataContext as ObjItem);
            if (item != null)
            {
                if (item.ObjType == (int)FileSystemUtil.FileType.File)
                {
                    ThisExtension = FileSystemUtil.GetFileExtension(item.ObjName);
                    // Removes as many characters from the end as the extension is long, so the
                    // name box holds only the base name and the extension cannot be changed
                    // through it.
                    ThisFileName = item.ObjName.Remove(item.ObjName.Length - ThisExtension.Length);
                    DetailName.Text = ThisFileName;
                }
                else if (item.ObjType == (int)FileSystemUtil.FileType.Folder)
                {
                    DetailName.Text = item.ObjName;
                    ThisExtension = string.Empty;
                }

                DetailDescription.IsEnabled = true;
                DetailCaption.IsEnabled = true;
                // The name field stays disabled for an item named Recycle Bin, so only its caption
                // and description can be edited.
                if (!"Recycle Bin".Equals(DetailName.Text))
                {
                    DetailName.IsEnabled = true;
                }
                ForEditTran.Begin();
            }
            else
            {
                // Thrown when setFileFolderData has not bound an item yet.
                throw new NullReferenceException("ObjItem is null.");
            }
        }

        /// <summary>取消或确定 退出编辑状态</summary>
        public void ForEditDoneOrCanel()
        {
            ForEditOver.Begin();
        }

        #endregion

        /// <summary>设置多图详情必备信息</summary>
        /// <param name="currentPage"></param>
        /// <param name="TotalPage"></param>
        public void SetPageInfo(int currentPage, int TotalPage)
        {
            // The incoming page index is zero-based, so SetPageInfo(0, 5) shows page 1 of 5.
            currentPage++;
            this.currentPage.Text = currentPage.ToString();
            this.TotalPage.Text = TotalPage.ToString();
        }

        /// <summary>关闭单图详情模式上方页码信息</summary>
        public void ClosePageInfoForFolder()
        {
            stackPanel.Visibility = Visibility.Collapsed;
        }

        private void ForEditOver_Completed(object sender, EventArgs e)
        {
            // Stopping both storyboards releases the values they hold and returns the view to its
            // base layout before the fields become read-only again.
            ForEditTran.Stop();
            ForEditOver.Stop();
            DetailName.IsEnabled =
                DetailDescription.IsEnabled =
                DetailCaption.IsEnabled = false;
        }

        public void setFileFolderData(ObjItem item)
        {
            if (item != null)
            {
                itemPath.Text = item.ObjPath;
                FileFolderName = item.ObjName;
                fileDataPlace.DataContext = item;
            }
        }
        #region 编辑文件(夹)
        /// <summary>编辑文件(夹)</summary>
        public void EditFileFolder()
        {
            ObjItem item = (fileDataPlace.DataContext as ObjItem);

            // The bound item is changed in place before the request, so the displayed values
            // already show the edit while the request is pending.
            item.ObjName = DetailName.Text + ThisExtension;
            item.ObjDescr = DetailDescription.Text;
            item.ObjCaption = DetailCaption.Text;
            //块在编辑后跳转的目录
            this.ThisParentPath = FileSystemUtil.GetParnetFolderPath(item.ObjPath);
            if (item.ObjType == (int)FileSystemUtil.FileType.File)
            {
                apiUtil.APIEditFile(item, DetailName.Text + ThisExtension, EditComplete);
            }
            else if (item.ObjType == (int)FileSystemUtil.FileType.Folder)
            {
                // Folders pass null as the second argument, because the new name is already on the
                // item.
                apiUtil.APIEditFolder(item, null, EditComplete);
            }
        }

        /// <summary>编辑文件完成</summary>
        private void EditComplete(FuncResult<bool> fRet)
        {
            // A null result does nothing and leaves edit mode open.
            if (fRet != null)
            {
                //修改成功,FuncResult.Result为true
                if (fRet.Result)
                {
                    // The UI work is queued through the Dispatcher so the controls are touched on
                    // the UI thread.
                    this.Dispatcher.BeginInvoke(() =>
                            {
                                //更改文件夹名
                                this.FileFolderName = DetailName.Text + ThisExtension;
                                //更改ParnetFloderPath
                                if (this.ThisParentPath.EndsWith("\\"))
                                {
                                    this.ThisParentPath += this.FileFolderName;
                                }
                                else
                                {
                                    this.ThisParentPath = this.ThisParentPath + "\\" + this.FileFolderName;
                                }

                                MessageBox.Show(AppResource.EditSuccessfulTxt);
                                ForEditDoneOrCanel();
                                if (SettingNewPath != null && GetFolderBeforeEdit != null)
                                {
                                    SettingNewPath(this.ThisParentPath);
                                    GetFolderBeforeEdit();
                                }
                                else
                                {
                                    throw new NullReferenceException("SettingNewPath or GetFolderBeforeEdit is can't be null.");
                                }
                            });
                }
                else
                {
                    this.Dispatcher.BeginInvoke(() =>
                        {
                            MessageBox.Show(fRet.Description);
                            ForEditDoneOrCanel();
                            if (ErrorBack != null)
                            {
                                ErrorBack(0);
                            }
                        });
                }
            }
        }
        #endregion
        #region 模式切换

        #region 切换到详情模式

        /// <summary>进入详情模式</summary>
        public void DetailMode()
        {
            IsDetailMode = true;
            ShowDetail();
            // The preview image is collapsed only when this animation completes, so it stays
            // visible during the transition.
            ForShowDetail.Begin();
        }

        /// <summary>进入非详情模式</summary>
        public void ViewMode()
        {
            IsDetailMode = false;
            HideDetail();
            // Unlike DetailMode, this shows the preview image before the animation starts.
            ForShowPicture.Begin();
        }
        #endregion
        #region 显示隐藏详情

        /// <summary>隐藏图片详情</summary>
        private void HideDetail()
        {
            PreviewImage.Visibility = Visibility.Visible;
            textBlock1.Visibility =
            ViewCreateTime.Visibility =
            textBlock2.Visibility =
            ViewModiyTime.Visibility =
            textBlock4.Visibility =
            DetailCaption.Visibility =
            ViewCaption.Visibility =
            textBlock5.Visibility =
            DetailDescription.Visibility = ViewDescription.Visibility = Visibility.Collapsed;
        }

        /// <summary>显示图片详情</summary>
        private void ShowDetail()
        {
            textBlock1.Visibility =
            ViewCreateTime.Visibility =
            textBlock2.Visibility =
            ViewModiyTime.Visibility =
            textBlock4.Visibility =
            DetailCaption.Visibility =
            ViewCaption.Visibility =
            textBlock5.Visibility =
            ViewDescription.Visibility = DetailDescription.Visibility = Visibility.Visible;
        }

        /// <summary>详情模式转换完成的事件处理</summary>
        private void ForShowDetail_Completed(object sender, EventArgs e)
        {
            PreviewImage.Visibility = Visibility.Collapsed;
            ForShowDetail.Stop();
        }

        #region 图片转换完成的处理
        private void ForShowPicture_Completed(object sender, EventArgs e)
        {
            ForShowPicture.Stop();
        }
        #endregion
        #endregion
        #endregion
    }
}
