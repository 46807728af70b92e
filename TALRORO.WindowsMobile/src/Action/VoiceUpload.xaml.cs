/*
 * Records microphone audio into a wave file in isolated storage, plays it back, and uploads it
 * under a user-entered name to the path passed in the page's query string. The record button opens
 * the cache file, writes a placeholder header and starts the microphone and a one-second timer;
 * the microphone's BufferReady handler appends PCM data to the shared stream. The stop button
 * rewrites the header with the real data size, closes the stream and shows the upload application
 * bar. The upload button switches to the edit bar so the name can be typed, and its confirm button
 * starts the upload. Progress and completion callbacks are marshalled to the UI thread.
 */
using TALRORO.Common.DataAccess;
using TALRORO.WindowsMobile.SubModule;
using TALRORO.WindowsMobileLibrary;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework.Audio;
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Windows.Media.Animation;

namespace TALRORO.WindowsMobile.Action
{
    public partial class VoiceUpload : PhonePageBase
    {

        /// <summary>
        /// Default microphone; its SampleRate is used both for the header and for playback, so the
        /// two stay consistent.
        /// </summary>
        Microphone mic = Microphone.Default;
        IsolatedStorageFile appISOStorage = IsolatedStorageFile.GetUserStoreForApplication();
        /// <summary>
        /// Recording stream, owned by this page; it is open from the record click until the stop
        /// click and is shared with the BufferReady handler.
        /// </summary>
        IsolatedStorageFileStream mStream;
        /// <summary>
        /// Upload destination taken from the "UploadPath" query string; an empty value blocks the
        /// upload.
        /// </summary>
        string path;
        DispatcherTimer timer;
        /// <summary>
        /// Seconds elapsed since recording started, advanced by the timer.
        /// </summary>
        int dateTimeSpan;
        /// <summary>
        /// Byte length of the header written by WriteWaveHeader: 12 bytes of RIFF chunk, 24 of fmt
        /// chunk and 8 of data chunk header.
        /// </summary>
        const int WaveHeaderSize = 44;
        Popup pop;
        public VoiceUpload()
        {
            InitializeComponent();
            timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 1);
            timer.Tick += new EventHandler(timer_Tick);
            // Plays back at full master volume.
            SoundEffect.MasterVolume = 1;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            dateTimeSpan++;
            recordTime.Text = CalculateTimeSpan(dateTimeSpan);
        }

        /// <summary>
        /// Formats a second count as hh:mm:ss with two-digit padding; for example 3725 gives hour
        /// 1, leaves 125, then minute 2, second 5, so the result is "01:02:05". Hours of 100 or
        /// more print with three digits.
        /// </summary>
        private string CalculateTimeSpan(int time)
        {
            int hour = 0, minute, second;
            hour = time / 3600;
            if (hour > 0)
                time = time % 3600;
            minute = time / 60;
            if (minute > 0)
                time = time % 60;
            second = time;
            string a, b, c = string.Empty;
            if (hour < 10)
                a = "0" + hour;
            else
                a = hour.ToString();
            if (minute < 10)
                b = "0" + minute;
            else
                b = minute.ToString();
            if (second < 10)
                c = "0" + second;
            else
                c = second.ToString();
            return a + ":" + b + ":" + c;
        }

        void mic_BufferReady(object sender, EventArgs e)
        {
            // Drains everything the microphone has buffered in 1 KB chunks, appending it after the
            // header.
            byte[] buffer = new byte[1024];
            int val = 0;
            while ((val = mic.GetData(buffer, 0, buffer.Length)) > 0)
            {
                mStream.Write(buffer, 0, val);
            }
        }

        private void btnReCordVoice_Click(object sender, RoutedEventArgs e)
        {
            if (mStream != null)
            {
                mStream.Close();
            }
            // Starting a new recording discards the previous cache file so it never holds leftover
            // data.
            if (appISOStorage.FileExists("VoiceUpCache\\aaaa.wav"))
                appISOStorage.DeleteFile("VoiceUpCache\\aaaa.wav");
            appISOStorage.CreateDirectory("VoiceUpCache");
            mStream = new IsolatedStorageFileStream("VoiceUpCache\\aaaa.wav", System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, appISOStorage);
            // A zero-size header reserves the first 44 bytes so the samples land at the offset the
            // stop and play handlers expect.
            WriteWaveHeader(0);
            appISOStorage.GetFileNames("VoiceUpCache\\");
            btnReCordVoiceOver.IsEnabled = true;
            btnReCordVoice.IsEnabled = false;
            dateTimeSpan = 0;
            timer.Start();
            // Subscribed on every start; the stop handler unsubscribes, so only one handler is
            // attached during a recording.
            mic.BufferReady += new EventHandler<EventArgs>(mic_BufferReady);
            mic.Start();
        }

        //麦克风给的是16位单声道PCM，文件前写上wave头
        private void WriteWaveHeader(int dataSize)
        {
            BinaryWriter writer = new BinaryWriter(mStream);
            writer.Write(Encoding.UTF8.GetBytes("RIFF"));
            // RIFF chunk size is the file length minus 8: the 36 remaining header bytes plus the
            // data.
            writer.Write(36 + dataSize);
            writer.Write(Encoding.UTF8.GetBytes("WAVEfmt "));
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write(mic.SampleRate);
            // Byte rate: 16-bit mono uses 2 bytes per sample, so at 16000 Hz this is 32000 bytes
            // per second; the following short is the matching block align of 2.
            writer.Write(mic.SampleRate * 2);
            writer.Write((short)2);
            writer.Write((short)16);
            writer.Write(Encoding.UTF8.GetBytes("data"));
            writer.Write(dataSize);
            writer.Flush();
        }

        private void btnReCordVoiceOver_Click(object sender, RoutedEventArgs e)
        {
            mic.Stop();
            mic.BufferReady -= mic_BufferReady;
            timer.Stop();
            // Rewrites the header in place now that the length is known; for a 32044-byte file the
            // data size is 32000 and the RIFF size 32036.
            mStream.Seek(0, SeekOrigin.Begin);
            WriteWaveHeader((int)mStream.Length - WaveHeaderSize);
            // Closing here flushes the file so the play and upload handlers can reopen it by name.
            mStream.Close();
            SetUploadAppBar();
            btnReCordVoiceOver.IsEnabled = false;
            btnReCordVoice.IsEnabled = true;
            btnReCordVoicePlay.IsEnabled = true;
        }

        private void btnReCordVoicePlay_Click(object sender, RoutedEventArgs e)
        {

            btnReCordVoice.IsEnabled = false;
            IsolatedStorageFileStream isolateStream = appISOStorage.OpenFile("VoiceUpCache\\aaaa.wav", System.IO.FileMode.Open);
            // Playback skips the header and feeds the raw PCM bytes to SoundEffect at the
            // microphone's rate.
            byte[] data = new byte[isolateStream.Length - WaveHeaderSize];
            isolateStream.Seek(WaveHeaderSize, SeekOrigin.Begin);
            isolateStream.Read(data, 0, data.Length);
            SoundEffect sound = new SoundEffect(data, mic.SampleRate, AudioChannels.Mono);
            sound.Play();
            btnReCordVoiceOver.IsEnabled = true;
            btnReCordVoice.IsEnabled = false;
            isolateStream.Close();
            isolateStream.Dispose();
        }
        /// <summary>
        /// When the cancel or done animation ends, the name box is locked again and both
        /// storyboards are stopped.
        /// </summary>
        void ForRecordCanelOrDone_Completed(object sender, EventArgs e)
        {
            txtVoiceName.IsReadOnly = true;
            ForRecordCanelOrDone.Stop();
            ForRecorded.Stop();
        }
        void UploadVoiceToServer()
        {
            IsolatedStorageFileStream isolateStream = appISOStorage.OpenFile("VoiceUpCache\\aaaa.wav", System.IO.FileMode.Open);
            // Uploads only when the file holds data beyond the header and a destination path
            // exists.
            if (isolateStream.Length > WaveHeaderSize && !string.IsNullOrEmpty(path))
            {

                UploadFileInfo upFile = new UploadFileInfo();
                upFile.CreateTime = DateTime.Now;
                upFile.FileName = txtVoiceName.Text + ".wav";
                // The open stream is handed over for the upload to read.
                upFile.FileStreamReader = isolateStream;
                upFile.Filesize = isolateStream.Length;
                upFile.ModifyTime = DateTime.Now;
                pop = new Popup();
                pop.Child = new ProgressBarUpDownLoad();
                pop.IsOpen = true;
                apiUtil.APIUpload(path, upFile, GetProGressInfo, UploadComplete, false);
            }
        }
        void GetProGressInfo(ProgressInfo pro)
        {
            // UI elements must be touched on the dispatcher thread, so the progress update is
            // queued there.
            this.Dispatcher.BeginInvoke(() =>
            {
                (pop.Child as ProgressBarUpDownLoad).SetProgressInfo(pro);
            });
        }
        void UploadComplete(FuncResult<long> frt)
        {
            // A null result leaves the progress popup open.
            if (frt != null)
            {
                if (frt.Result != true)
                {
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        pop.IsOpen = false;
                        MessageBox.Show(frt.Description);
                    });

                }
                else
                {
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        pop.IsOpen = false;
                        // On success the page closes itself by going back when history allows it.
                        if (NavigationService.CanGoBack)
                            NavigationService.GoBack();
                    });


                }
            }
        }
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The indexer requires the "UploadPath" key in the query string.
            path = NavigationContext.QueryString["UploadPath"];
            ((Application.Current.Resources["VoiceUpload"] as ApplicationBar).Buttons[0] as ApplicationBarIconButton).Click += UploadVoice_click;
            ((Application.Current.Resources["VoiceUpload"] as ApplicationBar).Buttons[1] as ApplicationBarIconButton).Click += UploadCanel_click;
            ((Application.Current.Resources["EditMod"] as ApplicationBar).Buttons[0] as ApplicationBarIconButton).Click += Yes_click;
            ((Application.Current.Resources["EditMod"] as ApplicationBar).Buttons[1] as ApplicationBarIconButton).Click += Canel_Click;
        }

        /// <summary>
        /// The application bars are app-wide resources, so the handlers added on arrival must be
        /// removed here; otherwise they would accumulate on each visit.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            ((Application.Current.Resources["VoiceUpload"] as ApplicationBar).Buttons[0] as ApplicationBarIconButton).Click -= UploadVoice_click;
            ((Application.Current.Resources["VoiceUpload"] as ApplicationBar).Buttons[1] as ApplicationBarIconButton).Click -= UploadCanel_click;
            ((Application.Current.Resources["EditMod"] as ApplicationBar).Buttons[0] as ApplicationBarIconButton).Click -= Yes_click;
            ((Application.Current.Resources["EditMod"] as ApplicationBar).Buttons[1] as ApplicationBarIconButton).Click -= Canel_Click;
        }

        private void SetUploadAppBar()
        {
            this.ApplicationBar = Application.Current.Resources["VoiceUpload"] as ApplicationBar;
        }


        private void SetEditAppBar()
        {
            this.ApplicationBar = Application.Current.Resources["EditMod"] as ApplicationBar;
        }
        private void Yes_click(object sender, EventArgs e)
        {
            UploadVoiceToServer();
        }

        private void Canel_Click(object sender, EventArgs e)
        {
            ForRecordCanelOrDone.Completed -= ForRecordCanelOrDone_Completed;
            // Removing before adding keeps exactly one Completed handler attached, however often
            // cancel is pressed.
            ForRecordCanelOrDone.Completed += new EventHandler(ForRecordCanelOrDone_Completed);
            ForRecordCanelOrDone.Begin();
            txtVoiceName.Text = "";
            txtVoiceName.IsReadOnly = true;
            SetUploadAppBar();
        }

        private void UploadCanel_click(object sender, EventArgs e)
        {
            this.ClearAllEvents(this.ApplicationBar.Buttons[0] as ApplicationBarIconButton, "UploadVoice");
            this.ClearAllEvents(this.ApplicationBar.Buttons[1] as ApplicationBarIconButton, "UploadCanel_click");
            // Clearing the page's application bar hides the upload and cancel buttons.
            this.ApplicationBar = null;
        }
        private void UploadVoice_click(object sender, EventArgs e)
        {
            // Shows the confirm and cancel bar, unlocks the name box and plays the animation;
            // confirming then runs UploadVoiceToServer.
            SetEditAppBar();
            txtVoiceName.IsReadOnly = false;
            ForRecorded.Begin();
        }
    }
}
