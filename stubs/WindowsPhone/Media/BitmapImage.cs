// Stand-in for Silverlight's System.Windows.Media.Imaging.BitmapSource and BitmapImage (Windows Phone 8).
// Nothing is decoded; SetSource reads the bytes at once and fails, as the phone does, when they are no image.
using System;
using System.IO;

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
        public void SetSource(Stream streamSource)
        {
            if (streamSource.CanSeek)
            {
                streamSource.Position = 0;
            }
            MemoryStream copy = new MemoryStream();
            streamSource.CopyTo(copy);
            byte[] b = copy.ToArray();
            // Only the leading signature bytes are checked, so corrupt data that starts like an
            // image passes here, unlike the phone's decoder.
            bool image = Starts(b, 0x89, 0x50, 0x4E, 0x47) || Starts(b, 0xFF, 0xD8, 0xFF) || Starts(b, 0x47, 0x49, 0x46, 0x38) || Starts(b, 0x42, 0x4D);
            if (!image)
            {
                throw new Exception("Unspecified error: the stream holds no image.");
            }
        }

        private static bool Starts(byte[] b, params int[] magic)
        {
            if (b.Length < magic.Length)
            {
                return false;
            }
            for (int i = 0; i < magic.Length; i++)
            {
                if (b[i] != magic[i])
                {
                    return false;
                }
            }
            return true;
        }
    }

    public sealed class BitmapImage : BitmapSource
    {
        public BitmapImage()
        {
        }

        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }
}
