/*
 * Drives the phone app through scripted commands passed to Run against the in-process server, then
 * checks both what the page shows and what the server's store holds. Every test first calls
 * LogOnWith, which creates the account fil1, seeds its tree and logs on. Content gives each seeded
 * file its bytes, so downloads, uploads and fetched addresses can be compared byte for byte. Node,
 * Bytes and Downloaded read results back from the store, its blob files and isolated storage. The
 * scenarios cover the file detail page, editing, the gallery and viewers, the long-press menu, and
 * voice recording and upload.
 */
using System.IO.IsolatedStorage;
using System.Net.Http;
using System.Text;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using ImageTools.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework.Media;
using TALRORO.Common;
using TALRORO.WindowsMobile.Resource;
using TalroroServer;
using Xunit;
using Zenvivan.Common.Util;

namespace TALRORO.Tests
{
    // File jobs: file detail, next/previous, detail mode, edit, refresh, download and open,
    // the long-press menu, voice upload.
    public class FileJobTests : AppJobTest
    {
        // small real pictures
        private static readonly Dictionary<string, string> Pictures = new Dictionary<string, string>
        {
            [".jpg"] = "/9j/4AAQSkZJRgABAQAAAQABAAD/2wBDAAgGBgcGBQgHBwcJCQgKDBQNDAsLDBkSEw8UHRofHh0aHBwgJC4nICIsIxwcKDcpLDAxNDQ0Hyc5PTgyPC4zNDL/wAALCAACAAIBAREA/8QAHwAAAQUBAQEBAQEAAAAAAAAAAAECAwQFBgcICQoL/8QAtRAAAgEDAwIEAwUFBAQAAAF9AQIDAAQRBRIhMUEGE1FhByJxFDKBkaEII0KxwRVS0fAkM2JyggkKFhcYGRolJicoKSo0NTY3ODk6Q0RFRkdISUpTVFVWV1hZWmNkZWZnaGlqc3R1dnd4eXqDhIWGh4iJipKTlJWWl5iZmqKjpKWmp6ipqrKztLW2t7i5usLDxMXGx8jJytLT1NXW19jZ2uHi4+Tl5ufo6erx8vP09fb3+Pn6/9oACAEBAAA/ACv/2Q==",
            [".png"] = "iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAIAAAAmkwkpAAAAEElEQVR4nGP4z8AARwzEcQCukw/x0F8jngAAAABJRU5ErkJggg==",
            [".bmp"] = "Qk1GAAAAAAAAADYAAAAoAAAAAgAAAAIAAAABABgAAAAAABAAAAATCwAAEwsAAAAAAAAAAAAAAAD/AAD/AAAAAP8AAP8AAA==",
            [".gif"] = "R0lGODlhAQABAIAAAAAAAP///ywAAAAAAQABAAACAkQBADs=",
        };

        /// <summary>
        /// Names whose extension has an entry in Pictures get those decoded bytes, so image viewers
        /// receive a picture they can decode. Any other name gets the UTF-8 text "bytes of " plus
        /// the name, so each file differs and a mix-up fails the byte comparison. For example,
        /// "a.txt" gives the 14 bytes of "bytes of a.txt". The lookup uses the dictionary's default
        /// case-sensitive comparer, so "P.JPG" gets text rather than a picture.
        /// </summary>
        private static byte[] Content(string name)
        {
            string b64;
            return Pictures.TryGetValue(Path.GetExtension(name), out b64) ? Convert.FromBase64String(b64) : Encoding.UTF8.GetBytes("bytes of " + name);
        }

        /// <summary>
        /// Exposes the store of the fixture's ServerApp so tests can read or change server-side
        /// state directly, such as MaxDownload or a node's Caption, without going through the app.
        /// </summary>
        private Store Store
        {
            get { return Server.Server.Store; }
        }

        // fil1 logged on with these folders (no dot) and files (with their Content) in its tree
        private void LogOnWith(params string[] paths)
        {
            Server.AddUser("fil1", "pw");
            // A path containing a dot anywhere counts as a file, and its content is chosen by its
            // last segment. For example, "\\Docs\\a.txt" gets Content("a.txt"), while "\\Docs"
            // gets null and becomes a folder.
            foreach (string p in paths)
                Server.Put("fil1", p, p.Contains('.') ? Content(p.Substring(p.LastIndexOf('\\') + 1)) : null);
            // Logging on comes after seeding, so the first list the app loads already contains
            // these items.
            LogOn("fil1");
        }

        // what the server holds at path (null when nothing)
        private Node Node(string path)
        {
            // The path is resolved inside fil1's tree, found by name, and is written the way the
            // app shows it, such as "\\Docs\\a.txt".
            Loc l = Store.Resolve(Store.Find("fil1"), path);
            return l == null ? null : l.Node;
        }

        private byte[] Bytes(string path)
        {
            // Reads the blob file of the node found at path by its Id. The path must exist,
            // because a null Node here throws.
            return File.ReadAllBytes(Store.Blob(Store.Find("fil1"), Node(path).Id));
        }

        // the file ShowFile downloaded into isolated storage
        private static byte[] Downloaded()
        {
            // The file's path is the one ShowFile left in PhoneApplicationService state under
            // "ShowFileStreamPath", so this works only after a download has run.
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream s = store.OpenFile((string)PhoneApplicationService.Current.State["ShowFileStreamPath"], FileMode.Open, FileAccess.Read))
            {
                // Copying into memory lets both the stream and the store close before the bytes
                // are compared.
                MemoryStream m = new MemoryStream();
                s.CopyTo(m);
                return m.ToArray();
            }
        }

        // an https address the app gave out, fetched over http (the server replacement has no https)
        private static byte[] Fetch(string url)
        {
            Assert.StartsWith("https://", url);
            using (HttpClient c = new HttpClient())
                return c.GetByteArrayAsync("http://" + url.Substring("https://".Length)).Result;
        }

        // the detail of the file at index i of the list, in edit mode
        private void Edit(int i)
        {
            // Picking opens the preview, appbar 1 switches to detail mode, and appbar 2 then means
            // edit. In preview mode appbar 2 opens the file instead, as the download tests use it.
            Run("pick FolderFileListView " + i);
            Run("appbar 1");
            Run("appbar 2");
        }

        [Fact]
        public void FileDetailShowsPreviewNameSizeAndPlace()
        {
            LogOnWith("\\Docs", "\\a.txt", "\\b.png");
            // The list puts folders first, so index 2 is b.png. Pages count only files, so it is
            // page 2 of 2, and ViewSize is the byte count of the .png entry in Pictures.
            Run("pick FolderFileListView 2");
            string shown = Run("show");
            Assert.Contains("itemPath: \"\\b.png\"", shown);
            Assert.Contains("ViewName: \"b.png\"", shown);
            Assert.Contains("ViewSize: \"73 B\"", shown);
            Assert.Contains("currentPage: \"2\"", shown);
            Assert.Contains("TotalPage: \"2\"", shown);
            // The picture preview has no UriSource, unlike the icon address that a text file gets
            // in the swipe test.
            Assert.Null(((BitmapImage)((Image)Phone.Find("PreviewImage")).Source).UriSource);
        }

        [Fact]
        public void SwipeShowsTheNextAndPreviousFile()
        {
            LogOnWith("\\a.txt", "\\b.png", "\\c.zip");
            Run("pick FolderFileListView 1");
            // A negative offset moves to the next file and a positive one to the previous.
            // Starting at b.png (page 2), -300 reaches c.zip (3), and two +300 swipes return to
            // a.txt (1).
            Run("swipe ScrollPlace -300");
            string shown = Run("show");
            Assert.Contains("ViewName: \"c.zip\"", shown);
            Assert.Contains("currentPage: \"3\"", shown);
            Run("swipe ScrollPlace 300");
            Run("swipe ScrollPlace 300");
            shown = Run("show");
            Assert.Contains("ViewName: \"a.txt\"", shown);
            Assert.Contains("currentPage: \"1\"", shown);
            Assert.EndsWith("text.png", ((BitmapImage)((Image)Phone.Find("PreviewImage")).Source).UriSource.OriginalString);
        }

        [Fact]
        public void DetailModeShowsTimesCaptionAndDescription()
        {
            LogOnWith("\\a.txt");
            // The node is changed in the store before the page opens, so the detail fetched on
            // pick already carries these values.
            Node n = Node("\\a.txt");
            n.Caption = "Cap";
            n.Descr = "Desc";
            n.Created = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            Run("pick FolderFileListView 0");
            Run("appbar 1");
            string shown = Run("show");
            // Only the date prefix is checked. The shown text depends on the current culture and
            // local time.
            Assert.Contains("ViewCreateTime: \"1/2/2020", shown);
            Assert.Contains("ViewCaption: \"Cap\"", shown);
            Assert.Contains("ViewDescription: \"Desc\"", shown);
            // A second appbar 1 leaves detail mode and brings back the preview.
            Run("appbar 1");
            shown = Run("show");
            Assert.DoesNotContain("ViewCaption", shown);
            Assert.Contains("PreviewImage: (image)", shown);
        }

        [Fact]
        public void EditSavesNameCaptionAndDescription()
        {
            LogOnWith("\\a.txt");
            Edit(0);
            // The name is typed without an extension, and the server keeps ".txt", as the lookups
            // of "\\memo.txt" show. The "&" checks that the description survives the request
            // unchanged.
            Run("type DetailName memo");
            Run("type DetailCaption Summer");
            Run("type DetailDescription At the beach & more");
            Assert.Contains(Box(AppResource.EditSuccessfulTxt), Run("appbar 0"));
            Assert.Equal("Summer", Node("\\memo.txt").Caption);
            Assert.Equal("At the beach & more", Node("\\memo.txt").Descr);
            string shown = Run("show");
            Assert.Contains("itemPath: \"\\memo.txt\"", shown);
            Assert.Contains("ViewCaption: \"Summer\"", shown);
            // Back returns to the list, which has reloaded and shows the new name at index 0.
            Run("back");
            Assert.Contains("[0] memo.txt", Run("show"));
        }

        [Fact]
        public void EditCancelRestoresAndSendsNothing()
        {
            LogOnWith("\\a.txt");
            Edit(0);
            Run("type DetailName memo");
            // In edit mode appbar 1 cancels. The shown name is restored, the bar returns to detail
            // mode with edit as button 2, and the store still holds a.txt.
            Run("appbar 1");
            string shown = Run("show");
            Assert.Contains("ViewName: \"a.txt\"", shown);
            Assert.Contains("[2] edit", shown);
            Assert.NotNull(Node("\\a.txt"));
        }

        [Theory]
        [InlineData("", "NullForFolderName")]
        [InlineData("a:b", "InvalidNewName")]
        public void EditRefusesAnEmptyOrInvalidName(string name, string key)
        {
            LogOnWith("\\a.txt");
            Edit(0);
            Run("type DetailName " + name);
            // The page stays in edit mode with "ok" as button 0, and the file keeps its name.
            Assert.Equal(Box(AppResource.ResourceManager.GetString(key)), Run("appbar 0").Trim());
            Assert.Contains("[0] ok", Run("show"));
            Assert.NotNull(Node("\\a.txt"));
        }

        [Theory]
        [InlineData("pick FolderFileListView 2", "b", "API.EditFile_Duplicate", "\\a.txt")]
        [InlineData("hold FolderFileListView 0;tap Detailbtn", "Old", "API.EditFolder_Duplicate", "\\Docs")]
        public void EditToATakenNameShowsTheServersMessage(string open, string name, string key, string kept)
        {
            // With folders first, index 2 is a.txt, renamed to "b" against b.txt, and index 0 is
            // Docs, renamed to "Old". The server's duplicate message is looked up under its API
            // key.
            LogOnWith("\\Docs", "\\Old", "\\a.txt", "\\b.txt");
            // Splitting on ';' lets one case give several commands.
            foreach (string c in open.Split(';'))
                Run(c);
            Run("appbar 1");
            Run("appbar 2");
            Run("type DetailName " + name);
            Assert.Contains(Box(DictUtil.GetResource(key)), Run("appbar 0"));
            Assert.NotNull(Node(kept));
            Assert.Equal("FolderFileList", PageName);
        }

        [Fact]
        public void FolderDetailsFromTheMenuEditTheFolder()
        {
            // Put creates Docs along the path, so Docs is a folder holding a.txt.
            LogOnWith("\\Docs\\a.txt");
            Run("hold FolderFileListView 0");
            Run("tap Detailbtn");
            string shown = Run("show");
            Assert.Contains("itemPath: \"\\Docs\"", shown);
            // Pages count files only, so a folder's detail shows no page number.
            Assert.DoesNotContain("currentPage", shown);
            Run("appbar 1");
            Run("appbar 2");
            Run("type DetailName Papers");
            Run("type DetailCaption C");
            Assert.Contains(Box(AppResource.EditSuccessfulTxt), Run("appbar 0"));
            Assert.Equal("C", Node("\\Papers").Caption);
            // Renaming the folder carries its contents along.
            Assert.NotNull(Node("\\Papers\\a.txt"));
            Assert.Contains("itemPath: \"\\Papers\"", Run("show"));
        }

        [Fact]
        public void RefreshReloadsTheDetail()
        {
            LogOnWith("\\a.txt");
            Run("pick FolderFileListView 0");
            Run("appbar 1");
            // The caption changes in the store after the detail has loaded, so only appbar 0
            // (refresh in detail mode) refetches it.
            Node("\\a.txt").Caption = "From the web";
            Assert.DoesNotContain("From the web", Run("show"));
            Run("appbar 0");
            Assert.Contains("ViewCaption: \"From the web\"", Run("show"));
        }

        [Fact]
        public void ImageIsDownloadedShownTurnedAndSavedToTheGallery()
        {
            // The gallery folder sits inside the server's data folder, so the saved picture can be
            // read back and is removed with it.
            MediaLibrary.SavedPicturesFolder = Path.Combine(Server.DataFolder, "gallery");
            LogOnWith("\\p.jpg");
            Run("pick FolderFileListView 0");
            Run("appbar 2");
            Assert.Equal("OpenFile", PageName);
            Assert.Equal(Content("p.jpg"), Downloaded());
            // The allowance used grows by exactly the file's length.
            Assert.Equal(Content("p.jpg").Length, Store.Find("fil1").UsedDownload);
            Image img = (Image)Phone.Find("imgContent");
            Assert.NotNull(img.Source);
            Run("turn");
            Assert.Equal(800, img.Width);
            // On OpenFile, appbar 0 saves the picture to the gallery under its own name. The app
            // then returns to ShowFile.
            Assert.Contains(Box(AppResource.MoveGalleryComplete), Run("appbar 0"));
            Assert.Equal(Content("p.jpg"), File.ReadAllBytes(Path.Combine(MediaLibrary.SavedPicturesFolder, "p.jpg")));
            Assert.Equal("ShowFile", PageName);
        }

        [Fact]
        public void GalleryThatCannotSaveShowsTheErrorAndTheAppGoesOn()
        {
            string blocked = Path.Combine(Server.DataFolder, "blocked");
            // A plain file named "blocked" sits where a parent directory is needed, so the gallery
            // folder beneath it cannot be created and the save fails.
            File.WriteAllText(blocked, "");
            MediaLibrary.SavedPicturesFolder = Path.Combine(blocked, "gallery");
            LogOnWith("\\p.jpg");
            Run("pick FolderFileListView 0");
            Run("appbar 2");
            Assert.Contains(Box(AppResource.ErrorText), Run("appbar 0"));
            Assert.Equal("OpenFile", PageName);
            // The error shows as a message, the page stays, and no crash is recorded.
            Assert.Null(Phone.Crash);
        }

        [Fact]
        public void GalleryRefusesAPng()
        {
            LogOnWith("\\p.png");
            Run("pick FolderFileListView 0");
            Run("appbar 2");
            // The png is shown, but only the gallery save refuses it.
            Assert.NotNull(((Image)Phone.Find("imgContent")).Source);
            Assert.Equal(Box(AppResource.GallaryUnSupport), Run("appbar 0").Trim());
            Assert.Equal("OpenFile", PageName);
        }

        [Fact]
        public void BmpIsShownThroughImageTools()
        {
            string name = "p.bmp";
            LogOnWith("\\" + name);
            Run("pick FolderFileListView 0");
            Run("appbar 2");
            // A bmp goes to the ImageTools AnimatedImage control rather than the Image control,
            // and this view shows no app bar.
            Assert.NotNull(((AnimatedImage)Phone.Find("OtherImg")).Source);
            Assert.Equal(Content(name), Downloaded());
            Assert.DoesNotContain("appbar:", Run("show"));
        }

        [Fact]
        public void OtherFileIsDownloadedButNotShown()
        {
            LogOnWith("\\z.zip");
            Run("pick FolderFileListView 0");
            // In detail mode the open button is appbar 3.
            Run("appbar 1");
            Run("appbar 3");
            Assert.Equal("OpenFile", PageName);
            // The file cannot be shown, yet its bytes are still downloaded.
            Assert.Contains("txtContent: \"" + AppResource.OpenFileFailedText + "\"", Run("show"));
            Assert.Equal(Content("z.zip"), Downloaded());
        }

        [Fact]
        public void NotEnoughDownloadAllowanceShowsItsMessage()
        {
            LogOnWith("\\p.jpg");
            // With a 100-byte allowance, opening p.jpg is refused before anything counts. The page
            // stays ShowFile and UsedDownload stays 0.
            Store.MaxDownload = 100;
            Run("pick FolderFileListView 0");
            Assert.Equal(Box(AppResource.NoDLBytes), Run("appbar 2").Trim());
            Assert.Equal("ShowFile", PageName);
            Assert.Equal(0, Store.Find("fil1").UsedDownload);
        }

        // Office and text: the prompt's link; music: the prompt's player; HTML: the browser. Each address gives the file.
        [Theory]
        [InlineData("r.docx", "tap OfficePromptLinkBtn", "[WebBrowser] ")]
        [InlineData("n.txt", "tap OfficePromptLinkBtn", "[WebBrowser] ")]
        [InlineData("s.mp3", "tap MultimediaPromptLinkBtn", "[MediaPlayer] ")]
        [InlineData("i.html", null, "[WebBrowser] ")]
        public void DocumentsMediaAndPagesOpenTheFilesAddress(string name, string tap, string opened)
        {
            LogOnWith("\\" + name);
            Run("pick FolderFileListView 0");
            // The output of opening and of tapping the prompt's button are joined. HTML has no
            // prompt, so it adds nothing.
            string said = Run("appbar 2") + (tap == null ? "" : Run(tap));
            // Single requires exactly one line with the expected tag, and the rest of that line is
            // the address.
            string line = said.Split('\n').Single(l => l.StartsWith(opened));
            Assert.Equal(Content(name), Fetch(line.Substring(opened.Length).Trim()));
        }

        [Fact]
        public void BackClosesThePromptThenLeavesEditModeThenThePage()
        {
            LogOnWith("\\r.docx");
            Run("pick FolderFileListView 0");
            Run("appbar 2");
            // The first back closes the prompt opened by appbar 2 but keeps the page.
            Run("back");
            Assert.DoesNotContain("popup:", Run("show"));
            Run("appbar 1");
            Run("appbar 2");
            // In edit mode back returns to detail mode, and the next back leaves the page.
            Run("back");
            Assert.Contains("[2] edit", Run("show"));
            Run("back");
            Assert.Equal("FolderFileList", PageName);
        }

        [Fact]
        public void DeleteAsksThenRemovesAndReloads()
        {
            LogOnWith("\\Docs", "\\a.txt");
            Run("hold FolderFileListView 1");
            // The second argument answers the message box, and Box formats the expected title and
            // text. Folders come first, so index 1 is a.txt.
            Assert.Contains(Box(AppResource.BtnDelete + ": " + AppResource.MboxDelete), Run("tap Deletebtn", "ok"));
            Assert.Null(Node("\\a.txt"));
            string shown = Run("show");
            // The reloaded list holds only Docs, and the menu is closed.
            Assert.Contains("FolderFileListView: 1 items", shown);
            Assert.DoesNotContain("popup:", shown);
        }

        [Fact]
        public void DeleteCancelKeepsTheItem()
        {
            LogOnWith("\\a.txt");
            Run("hold FolderFileListView 0");
            Run("tap Deletebtn", "cancel");
            Assert.NotNull(Node("\\a.txt"));
            Assert.Contains("[0] a.txt", Run("show"));
        }

        [Theory]
        [InlineData("Sharebtn", "ShareUrl")]
        [InlineData("DropBoxbtn", "DropBoxUrl")]
        public void ShareAndDropBoxOpenTheWebSite(string button, string setting)
        {
            LogOnWith("\\Docs");
            Run("hold FolderFileListView 0");
            string said = Run("tap " + button);
            // The setting's value is escaped into returnUrl, and the node Id and sesID follow
            // unescaped.
            Assert.Contains("[WebBrowser] https://" + Server.Host + "/api/secure/autologon.aspx?returnUrl="
                + Uri.EscapeDataString(DictUtil.GetValue(setting)) + Node("\\Docs").Id + "&sesID=" + WellaNoSystem.Instance.SessionID, said);
            string shown = Run("show");
            Assert.DoesNotContain("popup:", shown);
            Assert.Contains("appbar:", shown);
        }

        // own folder, own file, a share's folder (permission 7), a share's folder the user may not change (5)
        [Theory]
        [InlineData("FolderFileListView 0", "Delete|Details|Share|Drop box")]
        [InlineData("FolderFileListView 1", "Delete")]
        [InlineData("ShareListView 0", "Delete|Details")]
        [InlineData("ShareListView 1", "")]
        public void MenuShowsTheButtonsTheItemAllows(string item, string buttons)
        {
            // fil2 owns Full and Read and shares them with fil1 at permissions 7 and 5. Pivot 1
            // shows those shares in the order they were added.
            Server.AddUser("fil2", "pw");
            Server.Put("fil2", "\\Full");
            Server.Put("fil2", "\\Read");
            Server.AddShare("fil2", "\\Full", "fil1", 7);
            Server.AddShare("fil2", "\\Read", "fil1", 5);
            LogOnWith("\\Docs", "\\a.txt");
            if (item.StartsWith("Share"))
                Run("pivot PagePivot 1");
            Run("hold " + item);
            // Each shown line containing "btn: " gives the button text after it. An item with no
            // buttons gives "".
            IEnumerable<string> shown = Run("show").Split('\n').Where(l => l.Contains("btn: ")).Select(l => l.Substring(l.IndexOf("btn: ") + 5).Trim());
            Assert.Equal(buttons, string.Join("|", shown));
        }

        // the header of a wave file of 16-bit mono samples at 16 kHz
        private static byte[] WaveHeader(int dataSize)
        {
            // Writes a 44-byte header: a RIFF size of 36 + dataSize, a 16-byte fmt chunk with PCM
            // format 1, one channel, 16000 Hz, a byte rate of 32000 (16000 × 1 channel × 2 bytes),
            // a block align of 2 and 16 bits per sample, then the data size. For example, dataSize
            // 2000 gives a RIFF size of 2036.
            MemoryStream wav = new MemoryStream();
            using (BinaryWriter w = new BinaryWriter(wav))
            {
                w.Write(Encoding.ASCII.GetBytes("RIFF"));
                w.Write(36 + dataSize);
                w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16);
                w.Write((short)1);
                w.Write((short)1);
                w.Write(16000);
                w.Write(32000);
                w.Write((short)2);
                w.Write((short)16);
                w.Write(Encoding.ASCII.GetBytes("data"));
                w.Write(dataSize);
            }
            // MemoryStream.ToArray still works after the writer has closed the stream.
            return wav.ToArray();
        }

        [Fact]
        public void VoiceIsRecordedPlayedAndUploaded()
        {
            // The sound is a header declaring 2000 data bytes plus 1000 samples of 0, 30, … up to
            // 29970, which fits in a short, making 2000 bytes.
            byte[] sound = WaveHeader(2000).Concat(Enumerable.Range(0, 1000).SelectMany(i => BitConverter.GetBytes((short)(i * 30)))).ToArray();
            string file = Path.Combine(Server.DataFolder, "voice.wav");
            File.WriteAllBytes(file, sound);
            LogOnWith("\\Voice");
            Run("go /Action/VoiceUpload.xaml?UploadPath=\\Voice");
            TextBlock time = (TextBlock)Phone.Find("recordTime");
            // The second argument gives the file that the recorder delivers.
            Run("tap btnReCordVoice", file);
            Assert.True(Phone.RunUntil(() => time.Text == "00:00:02", TimeSpan.FromSeconds(5)));
            Run("tap btnReCordVoiceOver");
            // a second take replaces the first, counts its time from zero and is uploaded once
            string take = Path.Combine(Server.DataFolder, "take.wav");
            // The take is the first 1000 bytes of sound: the 44-byte header, still claiming 2000
            // data bytes, plus 956 sample bytes.
            File.WriteAllBytes(take, sound.Take(1000).ToArray());
            Run("tap btnReCordVoice", take);
            Assert.True(Phone.RunUntil(() => time.Text != "00:00:02", TimeSpan.FromSeconds(5)));
            Assert.Equal("00:00:01", time.Text);
            Run("tap btnReCordVoiceOver");
            Assert.Contains("[SoundEffect] playing 1000 bytes", Run("tap btnReCordVoicePlay"));
            // The first appbar 0 asks for a name, and the second sends the upload.
            Run("appbar 0");
            Run("type txtVoiceName memo");
            Run("appbar 0");
            // The upload is a fresh header for 1000 data bytes followed by the take's 1000 bytes
            // as recorded, so the app writes its own header around what the recorder delivered.
            Assert.Equal(WaveHeader(1000).Concat(sound.Take(1000)), Bytes("\\Voice\\memo.wav"));
            Assert.Equal("FolderFileList", PageName);
            // a second visit records and uploads like the first
            Run("go /Action/VoiceUpload.xaml?UploadPath=\\Voice");
            Run("tap btnReCordVoice", file);
            Run("tap btnReCordVoiceOver");
            Run("appbar 0");
            Run("type txtVoiceName memo2");
            Assert.DoesNotContain("[crash]", Run("appbar 0"));
            // On the second visit all 2044 bytes of the file count as data, so the header declares
            // sound.Length.
            Assert.Equal(WaveHeader(sound.Length).Concat(sound), Bytes("\\Voice\\memo2.wav"));
            Assert.Equal("FolderFileList", PageName);
        }
    }
}
