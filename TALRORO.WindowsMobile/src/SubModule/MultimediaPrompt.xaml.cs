/*
 * Builds a media URL from the file id, file name, share flag and share id at construction. When
 * the link button is clicked, it opens the phone's built-in media player on that URL with all
 * playback controls. Any exception from showing the player is reported in a message box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using TALRORO.Common.Util;
using TALRORO.WindowsMobile.Resource;
using Microsoft.Phone.Tasks;

namespace TALRORO.WindowsMobile.SubModule
{
    public partial class MultimediaPrompt : TALRORO.WindowsMobileLibrary.ControlBase
    {
        //媒体路径
        string MultimediaUrl;
        public MultimediaPrompt(string FileID, string FileName, bool IsShare, string ShareID)
        {
            InitializeComponent();
            //取得媒体文件路径
            MultimediaUrl = FileSystemUtil.GetOpenUrl(FileID, FileName, IsShare, ShareID);
        }
        //获得媒体播放器
        void GetMediaTask()
        {
            MediaPlayerLauncher player = new MediaPlayerLauncher();

            player.Controls = MediaPlaybackControls.All;
            player.Location = MediaLocationType.None;
            // The Uri constructor throws if the URL is not absolute.
            player.Media = new Uri(MultimediaUrl, UriKind.Absolute);
            try
            {
                player.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
            }
        }

        private void MultimediaPromptLinkBtn_Click(object sender, RoutedEventArgs e)
        {
            GetMediaTask();// 点中超链接之后 弹出对话框 调用系统自带播放器播放
        }
    }
}
