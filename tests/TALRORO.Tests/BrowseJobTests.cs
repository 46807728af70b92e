/*
 * Runs the browsing and creating jobs through typed commands on the hosted phone, then checks what
 * the page shows and what reached the server's store. LogOnWith seeds the brw1 account through Put
 * before logging on. At, Bytes and Text read the server's tree and stored files directly, not
 * through the app. Shown reads the data bound to a list box. AppJobTest creates a new server and
 * phone for each test instance, so seeded data does not carry over from one test to the next.
 */
using System.IO.IsolatedStorage;
using System.Text;
using System.Windows.Controls;
using Microsoft.Phone.Shell;
using TALRORO.Common.DataAccess;
using TALRORO.WindowsMobile.Resource;
using TalroroServer;
using Xunit;

namespace TALRORO.Tests
{
    // Browse and create jobs: my storage, open, back, refresh, shares, new folder, new text file, photo upload.
    public class BrowseJobTests : AppJobTest
    {
        // a real 8x8 PNG
        private static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAIAAABLbSncAAAAEklEQVR4nGP4z8CAFWEXHbQSACj/P8Fu7N9hAAAAAElFTkSuQmCC");

        // brw1 logged on with these folders (no dot) and files (a PNG for .png, else "bytes of PATH") in its tree
        private string LogOnWith(params string[] paths)
        {
            // The account has to exist before files can be seeded into it; LogOn's own AddUser
            // then finds it already there.
            Server.AddUser("brw1", "pw");
            foreach (string p in paths)
                Put(p);
            return LogOn("brw1");
        }

        private void Put(string path)
        {
            // A path without a dot becomes a folder (null bytes), a .png gets the PNG, and any
            // other file holds text naming its own path; for example \A\x.txt holds "bytes of
            // \A\x.txt". A folder with a dot in its name cannot be seeded this way.
            Server.Put("brw1", path, !path.Contains('.') ? null : path.EndsWith(".png") ? Png : Encoding.UTF8.GetBytes("bytes of " + path));
        }

        // where path leads on the server as brw1 sees it (null when nothing is there)
        private Loc At(string path)
        {
            // Find gets the account, and Resolve walks path from its root; the result is null when
            // nothing is there.
            return Server.Server.Store.Resolve(Server.Server.Store.Find("brw1"), path);
        }

        private byte[] Bytes(string path)
        {
            Loc l = At(path);
            // File contents are kept on disk in a file found from the owner and the node id, and
            // are read back here directly.
            return File.ReadAllBytes(Server.Server.Store.Blob(l.Owner, l.Node.Id));
        }

        private string Text(string path)
        {
            return Encoding.UTF8.GetString(Bytes(path));
        }

        private List<ObjItem> Shown(string list = "FolderFileListView")
        {
            // ItemsSource is the List<ObjItem> the page bound, so the tests check data rather than
            // rendered text.
            return (List<ObjItem>)((ListBox)Phone.Find(list)).ItemsSource;
        }

        [Fact]
        public void MyStorageListsTheRootWithIconsAndThumbnails()
        {
            string shown = LogOnWith("\\Docs", "\\p.png") + Run("show");
            // The root position shows as a single backslash.
            Assert.Contains("txtFolderPosition: \"\\\"", shown);
            Assert.Contains("[0] Docs", shown);
            Assert.Contains("[1] p.png", shown);
            // Folders get the fixed folder icon path instead of a thumbnail.
            Assert.Equal("/Images/Icons/th/folder.png", Shown()[0].ObjIcon.UriSource.ToString());
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // The thumbnail is cached in the application store under a name containing
                // \MyStorage\p.png\th_; Single requires exactly one such file, and its bytes must
                // equal the PNG the server holds.
                string th = store.GetFileNames("*").Single(n => n.Contains("\\MyStorage\\p.png\\th_"));
                using (Stream s = store.OpenFile(th, FileMode.Open))
                using (MemoryStream m = new MemoryStream())
                {
                    s.CopyTo(m);
                    Assert.Equal(Png, m.ToArray());
                }
            }
        }

        [Fact]
        public void EmptyRootShowsTheEmptyViewAndNewWorks()
        {
            string shown = LogOnWith() + Run("show");
            Assert.Contains("This folder is empty.", shown);
            Assert.Contains("[1] new  [2] upload", shown);
            // Button 1 opens the new menu, whose entry 0 leads to the NewFolderFile page.
            Run("appbar 1");
            Run("appbar 0");
            Assert.Equal("NewFolderFile", PageName);
        }

        [Fact]
        public void OpenFolderListsItOrShowsTheEmptyView()
        {
            // \A\B creates A with an empty subfolder B; \E makes A one of two root items.
            LogOnWith("\\A\\B", "\\E");
            Run("pick FolderFileListView 0");
            string shown = Run("show");
            Assert.Contains("txtFolderPosition: \"\\A\"", shown);
            Assert.Contains("[0] B", shown);
            Assert.DoesNotContain("This folder is empty.", shown);
            Run("pick FolderFileListView 0");
            shown = Run("show");
            Assert.Contains("txtFolderPosition: \"\\A\\B\"", shown);
            Assert.Contains("This folder is empty.", shown);
        }

        [Fact]
        public void BackGoesUpAndAtTheRootAsksToLogOff()
        {
            LogOnWith("\\A\\B\\C");
            Run("pick FolderFileListView 0");
            Run("pick FolderFileListView 0");
            // Back inside a folder goes up one level instead of leaving the page.
            Run("back");
            Assert.Contains("txtFolderPosition: \"\\A\"", Run("show"));
            Run("back");
            Assert.Contains("txtFolderPosition: \"\\\"", Run("show"));
            // At the root, back asks before logging off: cancel stays on the list page and ok
            // returns to Logon.
            Assert.Contains(Box(AppResource.toolbarItemLogoff + ": " + AppResource.AsksuretoLogOff), Run("back", "cancel"));
            Assert.Equal("FolderFileList", PageName);
            Run("back", "ok");
            Assert.Equal("Logon", PageName);
        }

        [Fact]
        public void RefreshShowsWhatWasAddedOnTheServer()
        {
            LogOnWith("\\A\\x.txt");
            Run("pick FolderFileListView 0");
            // The file is seeded after the folder was opened, so only appbar 0, the refresh, can
            // make y.txt appear.
            Put("\\A\\y.txt");
            Run("appbar 0");
            Assert.Equal(new[] { "x.txt", "y.txt" }, Shown().Select(o => o.ObjName));
        }

        [Theory]
        [InlineData(6, "[1] new  [2] upload")]
        [InlineData(3, "[1] new (disabled)  [2] upload (disabled)")]
        public void SharesOpenWithTheirPermissionAndBackReturnsToMyStorage(int permission, string bar)
        {
            Server.AddUser("brw2", "pw");
            Server.Put("brw2", "\\Family\\pic.txt", Encoding.UTF8.GetBytes("x"));
            Server.AddShare("brw2", "\\Family", "brw1", permission);
            LogOnWith("\\Mine");
            // The second pivot item holds shares, whose root shows as a double backslash.
            Run("pivot PagePivot 1");
            string shown = Run("show");
            Assert.Contains("txtSharePosition: \"\\\\\"", shown);
            Assert.Contains("[0] Family", shown);
            Run("pick ShareListView 0");
            shown = Run("show");
            Assert.Contains("txtSharePosition: \"\\\\Family\"", shown);
            Assert.Contains("[0] pic.txt", shown);
            // Permission 6 leaves new and upload enabled inside the share, while 3 disables both.
            Assert.Contains(bar, shown);
            Run("back");
            Assert.Contains("[0] Family", Run("show"));
            // The first back leaves the share for the share root; the second returns to the My
            // Storage listing.
            Run("back");
            Assert.Contains("[0] Mine", Run("show"));
        }

        [Fact]
        public void NewFolderIsCreatedOnTheServerAndListed()
        {
            LogOnWith("\\A\\x.txt");
            Run("pick FolderFileListView 0");
            Run("appbar 1");
            Run("appbar 0");
            Run("type txtFolderName Trips");
            Run("type txtCaption My trips");
            // The last appbar 0 saves the folder, and the caption typed is stored on the server's
            // node.
            Run("appbar 0");
            Assert.Contains("[0] Trips", Run("show"));
            Assert.Equal("My trips", At("\\A\\Trips").Node.Caption);
        }

        [Theory]
        [InlineData("", "NullForFolderName")]
        [InlineData("Recycle Bin", "CreatRecycleBinFolder")]
        [InlineData("a:b", "InvalidNewName")]
        [InlineData("DOCS", "SameFolderNameTxt")]
        public void NewFolderChecksShowTheirMessage(string name, string key)
        {
            LogOnWith("\\Docs");
            Run("appbar 1");
            Run("appbar 0");
            Run("type txtFolderName " + name);
            // Each rejected name shows its resource message formatted with the typed name and
            // stays on the form; DOCS is refused because Docs differs only by case.
            Assert.Contains(string.Format(AppResource.ResourceManager.GetString(key), name), Run("appbar 0"));
            Assert.Equal("NewFolderFile", PageName);
            // Nothing was created, so the root still holds only Docs.
            Assert.Single(Server.Server.Store.Find("brw1").Root.Kids);
        }

        [Fact]
        public void NewFolderInAnOpenedEmptyFolderChecksItsOwnNames()
        {
            LogOnWith("\\A", "\\B");
            Run("pick FolderFileListView 0");
            Run("appbar 1");
            Run("appbar 0");
            Run("type txtFolderName B");
            // B exists at the root but not inside A, so creating B in the opened folder has to
            // succeed.
            Run("appbar 0");
            Assert.NotNull(At("\\A\\B"));
        }

        [Fact]
        public void NewTextFileIsUploadedAndListed()
        {
            LogOnWith("\\Docs");
            Run("appbar 1");
            // Button 1 opens the new menu and its entry 1 the text file form; the .txt extension
            // is added to the typed name.
            Run("appbar 1");
            Run("type NewFileName todo");
            Run("type txtContent milk");
            Assert.Contains(Box(AppResource.UploadCompleteText), Run("appbar 0"));
            Assert.Contains("[1] todo.txt", Run("show"));
            Assert.Equal("milk", Text("\\todo.txt"));
        }

        [Theory]
        [InlineData("", "milk", "NullForFileName")]
        [InlineData("todo", "", "NullForTextDocument")]
        [InlineData("a?b", "milk", "InvalidNewName")]
        public void NewTextFileChecksShowTheirMessage(string name, string content, string key)
        {
            LogOnWith();
            Run("appbar 1");
            Run("appbar 1");
            Run("type NewFileName " + name);
            Run("type txtContent " + content);
            // Trim removes the line breaks around the printed box, so the output has to be exactly
            // this message; the root stays empty.
            Assert.Equal(Box(AppResource.ResourceManager.GetString(key)), Run("appbar 0").Trim());
            Assert.Empty(Server.Server.Store.Find("brw1").Root.Kids);
        }

        [Theory]
        [InlineData("ok", "new", "FolderFileList")]
        [InlineData("cancel", "bytes of \\todo.txt", "NewFolderFile")]
        public void NewTextFileOverAListedNameAsks(string answer, string held, string page)
        {
            LogOnWith("\\todo.txt");
            Run("appbar 1");
            Run("appbar 1");
            Run("type NewFileName todo");
            Run("type txtContent new");
            // The name is already in the list, so the app asks before uploading: ok overwrites and
            // returns to the list, cancel keeps the old content and stays on the form.
            Assert.Contains(string.Format(AppResource.SameFileNameText, "todo.txt"), Run("appbar 0", answer));
            Assert.Equal(held, Text("\\todo.txt"));
            Assert.Equal(page, PageName);
        }

        [Theory]
        [InlineData("ok", "new")]
        [InlineData("cancel", "bytes of \\todo.txt")]
        public void NewTextFileOverANameTheListMissesAsksTheServersQuestion(string answer, string held)
        {
            LogOnWith();
            Put("\\todo.txt");
            Run("appbar 1");
            Run("appbar 1");
            Run("type NewFileName todo");
            Run("type txtContent new");
            string shown = Run("appbar 0", answer);
            Assert.Contains(string.Format(AppResource.SameFileNameText, "todo.txt"), shown);
            Assert.Equal(answer == "ok", shown.Contains(Box(AppResource.UploadCompleteText)));
            Assert.Equal(held, Text("\\todo.txt"));
            // the text's cache file is let go
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                store.OpenFile("txtCache\\textCache.txt", FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        public void PhotoIsUploadedIntoTheOpenFolderWithProgress(int button)
        {
            // The picture is written into the server's data folder, and its path is queued as the
            // answer the chooser reads.
            string file = Path.Combine(Server.DataFolder, "shot.png");
            File.WriteAllBytes(file, Png);
            LogOnWith("\\A\\x.txt");
            Run("pick FolderFileListView 0");
            Run("appbar 2");
            Phone.Answers.Enqueue(file);
            // The tap is posted to the dispatcher instead of going through Run, so the test can
            // catch the progress bar while the upload runs; both buttons are expected to start it.
            Phone.Dispatcher.BeginInvoke(() => ((ApplicationBarMenuItem)Phone.Page.ApplicationBar.Buttons[button]).Tap());
            Assert.True(Phone.RunUntil(() => Phone.Find("probar") != null, TimeSpan.FromSeconds(10)));
            ProgressBar bar = (ProgressBar)Phone.Find("probar");
            Phone.Settle();
            // After Settle, the bar captured earlier reads 100 and has been removed from the page.
            Assert.Equal(100, bar.Value);
            Assert.Null(Phone.Find("probar"));
            Assert.Contains("[0] shot.png", Run("show"));
            Assert.Equal(Png, Bytes("\\A\\shot.png"));
        }

        [Fact]
        public void PhotoChooserLeftEmptyUploadsNothing()
        {
            LogOnWith("\\A");
            Run("appbar 2");
            // An empty answer to the chooser uploads nothing: the root keeps only A and no
            // progress bar appears.
            Run("appbar 1", "");
            Assert.Single(Server.Server.Store.Find("brw1").Root.Kids);
            Assert.Null(Phone.Find("probar"));
        }
    }
}
