/*
 * Dialog body for renaming an item and editing its caption and description. The constructor fills
 * the fields from the ObjItem and locks or hides some of them for special folders. The OK and
 * Cancel buttons report back through Closing and CloseCallback, or hand off to
 * m_CheckAuthorization when that is set.
 */
using TALRORO.Common.DataAccess;
using TALRORO.Common.Util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace TALRORO.Common.CSharp
{
    public partial class NewEditCtrl : UserControl
    {
        #region Properties and Fields
        /// <summary>
        /// When this is set, OK calls only it, and neither Closing nor CloseCallback fires.
        /// </summary>
        public Action m_CheckAuthorization;
        private ObjItem mObj;
        public ObjItem m_Obj
        {
            get { return mObj; }
        }
        public Action Closing;  //窗口关闭之前的回调
        public Action<string, string> CloseCallback;    //窗口关闭回调函数
        #endregion

        public NewEditCtrl(ObjItem obj)
        {
            InitializeComponent();

            mObj = obj;
            // ObjType 0 is a folder and 1 is a file; any other type leaves every field empty.
            if (mObj.ObjType == 0)
            {
                tb_Name.Text = mObj.ObjName;
                tb_Caption.Text = mObj.ObjCaption;
                tb_Descr.Text = mObj.ObjDescr;
                // Folders named "/", "\" or "My Documents" cannot be renamed.
                if (mObj.ObjName == "/" || mObj.ObjName == "\\" || mObj.ObjName == "My Documents")
                {
                    tb_Name.IsEnabled = false;
                }
                else
                {
                    // A path ending in "Recycle Bin" only locks the name. A path ending in
                    // "Recycle Bin\" also hides the caption and description boxes and their
                    // titles.
                    if (mObj.ObjPath.EndsWith(@"Recycle Bin"))
                    {
                        tb_Name.IsEnabled = false;
                    }
                    else if (mObj.ObjPath.EndsWith(@"Recycle Bin\"))
                    {
                        tb_Name.IsEnabled = false;
                        tb_Caption.Visibility = System.Windows.Visibility.Collapsed;
                        tb_CapTitle.Visibility = System.Windows.Visibility.Collapsed;
                        tb_Descr.Visibility = System.Windows.Visibility.Collapsed;
                        tb_DesTitle.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
            }
            else if (mObj.ObjType == 1)
            {
                // The box gets the name minus whatever GetFileExtension returns, and the label
                // shows that extension. For example, if it returns ".txt" for "notes.txt", the box
                // shows "notes". The name sent back on OK therefore excludes the extension.
                tb_Name.Text = mObj.ObjName.Substring(0, mObj.ObjName.Length - FileSystemUtil.GetFileExtension(mObj.ObjName).Length);
                lb_ExtendName.Content = FileSystemUtil.GetFileExtension(mObj.ObjName);
                tb_Caption.Text = mObj.ObjCaption;
                tb_Descr.Text = mObj.ObjDescr;
            }
            btn_Sure.Click += new RoutedEventHandler(btn_Sure_Click);
            btn_Cancle.Click += new RoutedEventHandler(btn_Cancle_Click);
        }

        void btn_Cancle_Click(object sender, RoutedEventArgs e)
        {
            if (Closing != null)
                Closing();
            if (CloseCallback != null)
                CloseCallback(null, null);
        }

        void btn_Sure_Click(object sender, RoutedEventArgs e)
        {
            if (m_CheckAuthorization != null) //验证登陆成功
            {
                m_CheckAuthorization();
            }
            else
            {
                if (Closing != null)
                    Closing();
                // "yes" marks confirmation, while Cancel passes null for both arguments.
                if (CloseCallback != null)
                    CloseCallback(tb_Name.Text, "yes");     //关闭窗口并返回信息
            }
        }
    }
}
