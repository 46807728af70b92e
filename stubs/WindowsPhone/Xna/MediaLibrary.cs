// Stand-in for XNA's Microsoft.Xna.Framework.Media.MediaLibrary and Picture (Windows Phone 8): SavePicture stores the
// picture in a folder standing for the phone's gallery and prints it. The gallery takes JPEG only.
using System;
using System.IO;
using System.Windows;

namespace Microsoft.Xna.Framework.Media
{
    public sealed class Picture
    {
        internal Picture(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public sealed class MediaLibrary
    {
        // host glue: the folder standing for the phone's "Saved Pictures"
        public static string SavedPicturesFolder = Path.Combine(Path.GetTempPath(), "WindowsPhone", "SavedPictures");

        public Picture SavePicture(string name, Stream source)
        {
            MemoryStream copy = new MemoryStream();
            source.CopyTo(copy);
            byte[] b = copy.ToArray();
            if (b.Length < 3 || b[0] != 0xFF || b[1] != 0xD8 || b[2] != 0xFF)
            {
                throw new InvalidOperationException("The picture is not a JPEG.");
            }
            Directory.CreateDirectory(SavedPicturesFolder);
            string path = Path.Combine(SavedPicturesFolder, Path.GetFileName(name.Replace('\\', '/')));
            File.WriteAllBytes(path, b);
            HostIO.Print("[MediaLibrary] saved picture " + path);
            return new Picture(name);
        }
    }
}
