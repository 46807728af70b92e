/*
 * A loading control with optional caption text. SetProgressInfo binds the progress record for
 * display and turns its done and total sizes into a percentage for the bar and the number label.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using TALRORO.Common.DataAccess;
using TALRORO.Common.Util;
using TALRORO.WindowsMobile.Resource;

namespace TALRORO.WindowsMobile.SubModule
{
    public partial class ProgressBarUpDownLoad : TALRORO.WindowsMobileLibrary.ControlBase
    {
        public ProgressBarUpDownLoad()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="text">加载显示内容</param>
        public ProgressBarUpDownLoad(string text)
        {
            InitializeComponent();
            txtLoadingContext.Text = text;
        }
        /// <summary>
        /// 文件（夹）上传或下载进度时设置进度条的值
        /// </summary>
        /// <param name="proInfo"></param>
        public void SetProgressInfo(ProgressInfo proInfo)
        {
            ProgressData.DataContext = proInfo;
            double DoneSize = proInfo.DoneSize;  //当前进度
            double TotalSize = proInfo.TotalSize;  //总数
            // For example, 512 of 2048 gives 25. A total of zero is shown as 100 rather than
            // dividing by zero.
            double pro = TotalSize == 0 ? 100 : (DoneSize / TotalSize) * 100;
            probar.Value = pro;
            // Convert.ToInt32 rounds to the nearest whole number, so 33.33 shows as 33.
            txtNumProgress.Text = Convert.ToInt32(pro).ToString();
        }
    }
}
