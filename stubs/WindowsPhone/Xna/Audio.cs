// Stand-in for XNA's Microsoft.Xna.Framework.Audio (Windows Phone 8): Microphone, SoundEffect, AudioChannels.
// The microphone "records" the bytes of a sound file the host names; SoundEffect.Play prints.
using System;
using System.IO;
using System.Windows;
using System.Windows.Threading;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioChannels
    {
        Mono = 1,
        Stereo = 2
    }

    public sealed class Microphone
    {
        private static Microphone defaultMicrophone;
        private byte[] data = new byte[0];
        private int read;
        private bool started;

        public static Microphone Default
        {
            get { return defaultMicrophone ?? (defaultMicrophone = new Microphone()); }
        }

        public int SampleRate
        {
            // Fixed at 16000 in this stub; XNA reports the device's rate.
            get { return 16000; }
        }

        public event EventHandler<EventArgs> BufferReady;

        public void Start()
        {
            string path = (HostIO.Ask("[Microphone] sound file path (empty = silence)?") ?? "").Trim();
            data = path.Length > 0 && File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
            read = 0;
            started = true;
            // BufferReady is raised once, and then GetData hands out the file's bytes on demand;
            // XNA raises it again for each buffer filled while recording.
            Dispatcher.UI.BeginInvoke(() =>
            {
                if (started && BufferReady != null)
                {
                    BufferReady(this, EventArgs.Empty);
                }
            });
        }

        public void Stop()
        {
            started = false;
        }

        public int GetData(byte[] buffer, int offset, int count)
        {
            int n = Math.Min(count, data.Length - read);
            Array.Copy(data, read, buffer, offset, n);
            read += n;
            return n;
        }
    }

    public sealed class SoundEffect
    {
        private readonly int bytes;
        private readonly int sampleRate;

        public SoundEffect(byte[] buffer, int sampleRate, AudioChannels channels)
        {
            bytes = buffer.Length;
            this.sampleRate = sampleRate;
        }

        public static float MasterVolume { get; set; }

        public bool Play()
        {
            HostIO.Print("[SoundEffect] playing " + bytes + " bytes at " + sampleRate + " Hz");
            return true;
        }
    }
}
