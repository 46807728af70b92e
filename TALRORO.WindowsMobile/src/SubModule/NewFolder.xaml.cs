/*
 * Collects a folder name, caption and description from text boxes and validates the name. It then
 * asks the API utility to create the folder under the path shown in TextPath. CreatNewItem runs
 * the checks, opens a progress popup and passes CreatComplete as the callback. CreatComplete
 * closes the popup and goes back a page on success. SetPathToTextBlock should be called before
 * creating, because TextPath becomes the new item's path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using TALRORO.WindowsMobile.Resource;
using TALRORO.WindowsMobileLibrary.Interface;
using TALRORO.Common.Util;
using TALRORO.Common.DataAccess;
using TALRORO.WindowsMobileLibrary;

namespace TALRORO.WindowsMobile.SubModule
{
    public partial class NewFolder : ControlBase , INewItem
    {
        public NewFolder()
        {
            InitializeComponent();     
   
        }
        public Action<string> NewCompleteCallBackAction { private get; set; }
        public List<string> FolderPath { private get; set; }


        #region Private Method
        /// <summary>
        /// The checks run in order and stop at the first failure, showing one message box and
        /// returning false. They test for an empty name, the exact case-sensitive name "Recycle
        /// Bin", a name FileSystemUtil rejects, and finally a duplicate.
        /// </summary>
        private bool CheckInfo()
        {
            
            if (txtFolderName.Text == "")
            {
                MessageBox.Show(AppResource.NullForFolderName);
                return false;
            }
            if (txtFolderName.Text.Equals("Recycle Bin"))
            {
                MessageBox.Show(AppResource.CreatRecycleBinFolder);
                return false;
            }
            if (!FileSystemUtil.IsAvailableName(txtFolderName.Text))
            {
                MessageBox.Show(AppResource.InvalidNewName);
                return false;
            }
            // The lowercased name is matched exactly, so a FolderPath entry only counts as a
            // duplicate when it is stored in lowercase. For example, "Photos" is checked as
            // "photos".
            if (this.FolderPath.Contains(txtFolderName.Text.ToLower()))
            {
                MessageBox.Show(string.Format(AppResource.SameFolderNameTxt,txtFolderName.Text), AppResource.SameFolderNameTitle, MessageBoxButton.OK);
                return false;
            }
            return true;
        }

         /// <summary>
         /// 新建文件夹
         /// </summary>
         public void CreatNewItem()
         {
             if (CheckInfo()) 
             {
                 // The popup stays open until CreatComplete closes it, whichever way the call
                 // ends.
                 var tmpbrs = new ProgressBarPopUpContext();
                 this.PopBarOpen(tmpbrs); 
                 ObjItem objitem = new ObjItem();
                 objitem.ObjCaption = txtCaption.Text;
                 objitem.ObjDescr = txtDescription.Text;
                 objitem.ObjName = txtFolderName.Text;
                 objitem.ObjPath = TextPath.Text;
                 objitem.CreateTime = DateTime.Now;
                 objitem.ModifyTime = DateTime.Now;
                 // The name goes both inside the item and as a separate argument, and the result
                 // arrives later through CreatComplete.
                 this.apiUtil.APIEditFolder(objitem, objitem.ObjName, CreatComplete);
             }
                
         }

         public void CreatComplete(FuncResult<bool> frt)
         {
             if (frt.Result)
             {
                 // The work is queued through the Dispatcher so the popup, navigation and message
                 // boxes are touched on the UI thread.
                 this.Dispatcher.BeginInvoke(() =>
                 {
                     var frame = Application.Current.RootVisual as Microsoft.Phone.Controls.PhoneApplicationFrame;
                     this.PopBarClose();
                     if (frame.CanGoBack)
                     {
                         frame.GoBack();
                     }
                 });
             }
             else
             {
                 this.Dispatcher.BeginInvoke(() => 
                 {
                     this.PopBarClose();
                     MessageBox.Show(frt.Description);
                     // Status 1 is treated like success for navigation, so after the error message
                     // the page still goes back.
                     if(frt.status==1){
                         var frame = Application.Current.RootVisual as Microsoft.Phone.Controls.PhoneApplicationFrame;
                         if (frame.CanGoBack)
                         {
                             frame.GoBack();
                         }
                     }                                       
                     // The text boxes are cleared on every failure, including status 1.
                     clearTextBox();
                 });
             }
         }
         public void SetPathToTextBlock(string path)
         {
             TextPath.Text = path;
         }
         private void clearTextBox()
         {
             this.txtFolderName.Text = "";
             this.txtCaption.Text = "";
             this.txtDescription.Text = "";
         }
         private void NewCompleteCallBack()
         {
             if (this.NewCompleteCallBackAction != null)
             {
                 this.NewCompleteCallBackAction(TextPath.Text);
             }
         }
         #endregion
   
        
    }
}
