// Stand-in for the ImageTools for Silverlight library used on Windows Phone 8: ExtendedImage, IO.Decoders,
// IImageDecoder, Bmp.BmpDecoder, Gif.GifDecoder and Controls.AnimatedImage. Nothing is decoded or drawn.
using System;
using System.IO;
using System.Windows.Controls;

namespace ImageTools
{
    public class ExtendedImage
    {
        // the image's bytes, read at once as the library loads them
        public void SetSource(Stream stream)
        {
            stream.CopyTo(Stream.Null);
        }
    }
}

namespace ImageTools.IO
{
    public interface IImageDecoder
    {
    }

    public static class Decoders
    {
        public static void AddDecoder<TDecoder>() where TDecoder : IImageDecoder, new()
        {
        }
    }
}

namespace ImageTools.IO.Bmp
{
    public class BmpDecoder : ImageTools.IO.IImageDecoder
    {
    }
}

namespace ImageTools.IO.Gif
{
    public class GifDecoder : ImageTools.IO.IImageDecoder
    {
    }
}

namespace ImageTools.Controls
{
    public class AnimatedImage : Control
    {
        public ExtendedImage Source { get; set; }
    }
}
