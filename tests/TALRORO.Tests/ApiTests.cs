/*
 * Drives APIUtil's calls the way the pages use them, against the server fixture, and checks the
 * Result flags, status codes and values that come back. Each test logs on its own account through
 * LogOn. APILogon leaves the session in WellaNoSystem.Instance, and later calls in the test run
 * under it. Run blocks on each callback. Download streams through a temporary isolated-storage
 * file. Answering points Host at a throwaway local server for the failure cases. Host and
 * SessionID live in a process-wide singleton, so the constructor resets them, and the "app"
 * collection keeps these tests from running alongside the other classes that share it.
 */
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using TALRORO.Common;
using TALRORO.Common.API;
using TALRORO.Common.DataAccess;
using Xunit;

namespace TALRORO.Tests
{
    // Each job of the app through APIUtil, as the pages call it, against the server replacement.
    [Collection("app")]
    public class ApiTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// One fixture instance serves every test in this class through IClassFixture, so accounts
        /// and files stay between tests; each test therefore logs on under a user name no other
        /// test uses.
        /// </summary>
        private readonly ServerFixture fx;
        /// <summary>
        /// xUnit builds a new instance of this class for each test, so each test gets its own
        /// APIUtil.
        /// </summary>
        private readonly APIUtil api = new APIUtil();

        public ApiTests(ServerFixture fx)
        {
            this.fx = fx;
            // A previous test may have left Host pointing at an Answering server, or left a
            // session behind, so both are put back before anything runs.
            WellaNoSystem.Instance.Host = fx.Host;
            WellaNoSystem.Instance.SessionID = null;
        }

        // starts a call and waits for its callback (it comes on a pool thread)
        private static T Run<T>(Action<Action<T>> call)
        {
            // RunContinuationsAsynchronously stops the callback's pool thread from running any
            // continuation inline when it sets the result.
            TaskCompletionSource<T> done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            // TrySetResult means a second callback is ignored instead of throwing; only the first
            // result counts.
            call(r => done.TrySetResult(r));
            // The 30-second cap turns a call that never calls back into a failed assertion instead
            // of a hung test run.
            Assert.True(done.Task.Wait(TimeSpan.FromSeconds(30)), "no callback");
            return done.Task.Result;
        }

        private void LogOn(string name)
        {
            fx.AddUser(name, "pw");
            // On success APILogon stores the session ID in WellaNoSystem.Instance (the sign-up
            // test checks this), so every later call in the test acts as this user.
            FuncResult<bool> r = Run<FuncResult<bool>>(cb => api.APILogon(name, "pw", false, cb));
            Assert.True(r.Result, r.Description);
        }

        private List<ObjItem> List(string path)
        {
            FuncResult<List<ObjItem>> r = Run<FuncResult<List<ObjItem>>>(cb => api.APIGetFileFolderList(path, true, cb));
            Assert.True(r.Result, r.Description);
            // ObjValue is only read after the assertion, so a failed listing stops the test with
            // the server's description.
            return r.ObjValue;
        }

        private FuncResult<long> Upload(string folder, string name, byte[] bytes, bool overwrite)
        {
            // Both times are set to now; the upload test later expects the listed ModifyTime to
            // fall within two minutes of now.
            UploadFileInfo f = new UploadFileInfo { FileName = name, FileStreamReader = new MemoryStream(bytes), CreateTime = DateTime.Now, ModifyTime = DateTime.Now };
            // When the file is refused, for a clash without overwrite or a missing folder, the
            // tests read a numeric code from ObjValue rather than from status.
            return Run<FuncResult<long>>(cb => api.APIUpload(folder, f, null, cb, overwrite));
        }

        // df.aspx into an isolated-storage file, as ShowFile and ImageDownloadUtil do (or by APIDownLoadFile); the bytes, or null on failure
        private byte[] Download(string path, string size, out FuncResult<ObjItem> r, bool byDownLoadFile = false)
        {
            // The download calls write into a stream they are given, so a uniquely named
            // isolated-storage file receives the data, and repeated downloads in one test cannot
            // collide.
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                string name = "dl_" + Guid.NewGuid().ToString("N");
                try
                {
                    using (IsolatedStorageFileStream s = store.CreateFile(name))
                    {
                        ObjItem item = new ObjItem { ObjPath = path };
                        r = Run<FuncResult<ObjItem>>(cb =>
                        {
                            // byDownLoadFile chooses APIDownLoadFile over APIDownloadImg; both
                            // take the same item, target stream and size query.
                            if (byDownLoadFile)
                                api.APIDownLoadFile(item, s, size, null, cb);
                            else
                                api.APIDownloadImg(item, s, size, null, cb);
                        });
                        // On failure r still carries status and Description for the caller to
                        // assert on, and the finally block removes whatever was written.
                        if (!r.Result)
                        {
                            return null;
                        }
                        MemoryStream got = new MemoryStream();
                        // The call has just written the stream, so it is rewound to 0 before its
                        // contents are copied out.
                        s.Position = 0;
                        s.CopyTo(got);
                        return got.ToArray();
                    }
                }
                finally
                {
                    // The stream's using block sits inside the try, so the file is closed before
                    // it is deleted here, even when an assertion throws.
                    store.DeleteFile(name);
                }
            }
        }

        // a server on a free loopback port that answers every call with answer; the calls go to it until Dispose
        private static WebApplication Answering(RequestDelegate answer)
        {
            WebApplicationBuilder b = WebApplication.CreateSlimBuilder();
            b.Logging.ClearProviders();
            // Port 0 lets the OS pick a free port; the real address is read back from Urls once
            // the server has started.
            b.WebHost.UseUrls("http://127.0.0.1:0");
            WebApplication w = b.Build();
            // Run installs answer as the only handler, so every request gets the same reply
            // whatever its path or query.
            w.Run(answer);
            w.StartAsync().Wait();
            WellaNoSystem.Instance.Host = new Uri(w.Urls.First()).Authority;
            return w;
        }

        private static string Md5(byte[] b)
        {
            // Lower-case hex of the MD5 digest, the form compared against ObjItem.Md5Code.
            return Convert.ToHexString(MD5.HashData(b)).ToLowerInvariant();
        }

        [Fact]
        public void Sign_up_then_redirect_and_log_on()
        {
            // The password contains + and &, which must survive encoding both here and in the
            // logon below.
            FuncResult<bool> signUp = Run<FuncResult<bool>>(cb => api.APISignUpNewUser("carol", "p+w&1", "carol.x@test.example", cb));
            Assert.True(signUp.Result, signUp.Description);
            Assert.True(signUp.ObjValue);
            // Signing up again under the same name in another case is refused with status 1, so
            // user names are matched regardless of case.
            FuncResult<bool> again = Run<FuncResult<bool>>(cb => api.APISignUpNewUser("Carol", "x", "other@test.example", cb));
            Assert.False(again.Result);
            Assert.Equal(1, again.status);

            // the Logon page: redirect (Host = the server's address without scheme), then logon
            WellaNoSystem.Instance.Host = "localhost:" + fx.Host.Split(':')[1];
            Assert.True(Run<FuncResult<bool>>(cb => api.APIRedirect(cb)).Result);
            Assert.Equal("localhost:" + fx.Host.Split(':')[1], WellaNoSystem.Instance.Host);
            // A space in place of the + must fail; if + were decoded as a space anywhere on the
            // way, this wrong password would be accepted.
            FuncResult<bool> wrong = Run<FuncResult<bool>>(cb => api.APILogon("carol", "p w&1", false, cb));
            Assert.False(wrong.Result);
            Assert.Equal(1, wrong.status);
            // A failed logon must not leave a session ID behind.
            Assert.Null(WellaNoSystem.Instance.SessionID);
            FuncResult<bool> ok = Run<FuncResult<bool>>(cb => api.APILogon("carol", "p+w&1", false, cb));
            Assert.True(ok.Result, ok.Description);
            Assert.False(string.IsNullOrEmpty(WellaNoSystem.Instance.SessionID));
            Assert.True(WellaNoSystem.Instance.Customer.CustomerID > 0);
        }

        [Fact]
        public void Create_folders_and_list_them()
        {
            LogOn("dave");
            // A fresh account's root lists nothing.
            Assert.Empty(List("\\"));

            // The caption and description contain spaces and &, so folder metadata also has to be
            // encoded correctly.
            ObjItem here = new ObjItem { ObjPath = "\\", ObjCaption = "my papers", ObjDescr = "a & b" };
            Assert.True(Run<FuncResult<bool>>(cb => api.APIEditFolder(here, "Docs", cb)).Result);
            // A name that matches an existing folder apart from case is refused with status 11.
            Assert.Equal(11, Run<FuncResult<bool>>(cb => api.APIEditFolder(here, "docs", cb)).status);
            ObjItem inDocs = new ObjItem { ObjPath = @"\Docs" };
            // Creating Sub inside \Docs gives the SubFolderCount of 1 asserted below.
            Assert.True(Run<FuncResult<bool>>(cb => api.APIEditFolder(inDocs, "Sub", cb)).Result);

            ObjItem docs = Assert.Single(List("\\"));
            Assert.Equal(@"\Docs", docs.ObjPath);
            // Folders are listed with ObjType 0 and, for their owner, Permission 7; files come
            // back with ObjType 1, as the upload test shows.
            Assert.Equal(0, docs.ObjType);
            Assert.Equal(7, docs.Permission);
            Assert.Equal(1, docs.SubFolderCount);
            Assert.Equal(@"\Docs\Sub", Assert.Single(List(@"\Docs")).ObjPath);
        }

        [Fact]
        public void Upload_a_file_list_it_and_download_it_back()
        {
            LogOn("erin");
            byte[] bytes = Encoding.UTF8.GetBytes("hello, TALRORO\r\n");
            Assert.True(Upload("\\", "a.txt", bytes, false).Result);

            ObjItem a = Assert.Single(List("\\"));
            Assert.Equal(@"\a.txt", a.ObjPath);
            Assert.Equal(1, a.ObjType);
            // ObjSize counts bytes: 14 characters plus CR LF make 16 bytes in UTF-8.
            Assert.Equal(bytes.Length, a.ObjSize);
            Assert.Equal(Md5(bytes), a.Md5Code);
            Assert.InRange(a.ModifyTime, DateTime.Now.AddMinutes(-2), DateTime.Now.AddMinutes(2));

            FuncResult<ObjItem> r;
            Assert.Equal(bytes, Download(@"\a.txt", "", out r));
            // The thumbnail size query also returns the original bytes for this text file.
            Assert.Equal(bytes, Download(@"\a.txt", "size=th", out r));

            byte[] other = Encoding.UTF8.GetBytes("second");
            // A name that clashes only by case, sent without overwrite, fails with 8 in ObjValue;
            // the overwrite call then replaces the content, which is read back through
            // APIDownLoadFile.
            FuncResult<long> dup = Upload("\\", "A.txt", other, false);
            Assert.False(dup.Result);
            Assert.Equal(8, dup.ObjValue);
            Assert.True(Upload("\\", "a.txt", other, true).Result);
            Assert.Equal(other, Download(@"\a.txt", "", out r, true));
        }

        [Fact]
        public void File_detail_and_rename()
        {
            LogOn("frank");
            byte[] bytes = Encoding.UTF8.GetBytes("abc");
            // Put seeds files straight into the server's store under \Docs, without going through
            // APIUtil.
            fx.Put("frank", @"\Docs\a.txt", bytes);
            fx.Put("frank", @"\Docs\b.txt", bytes);

            FuncResult<ObjItem> d = Run<FuncResult<ObjItem>>(cb => api.APIGetFileDetail(@"\Docs\a.txt", cb));
            Assert.True(d.Result, d.Description);
            Assert.Equal("a.txt", d.ObjValue.ObjName);
            Assert.Equal(3, d.ObjValue.ObjSize);
            Assert.Equal(Md5(bytes), d.ObjValue.Md5Code);

            ObjItem a = d.ObjValue;
            a.ObjCaption = "note";
            // APIEditFile takes the item carrying its new caption plus the new name; reading back
            // c.txt shows the caption moved with the rename.
            Assert.True(Run<FuncResult<bool>>(cb => api.APIEditFile(a, "c.txt", cb)).Result);
            ObjItem c = Run<FuncResult<ObjItem>>(cb => api.APIGetFileDetail(@"\Docs\c.txt", cb)).ObjValue;
            Assert.Equal("c.txt", c.ObjName);
            Assert.Equal("note", c.ObjCaption);
            // B.txt differs from the existing b.txt only by case, so the rename is refused with
            // status 11.
            Assert.Equal(11, Run<FuncResult<bool>>(cb => api.APIEditFile(c, "B.txt", cb)).status);
        }

        [Fact]
        public void Folder_detail_and_rename()
        {
            LogOn("gina");
            fx.Put("gina", @"\Docs\a.txt", new byte[] { 1, 2, 3, 4 });
            // Put without bytes creates a folder.
            fx.Put("gina", @"\Docs\Sub");
            fx.Put("gina", @"\Other");

            FuncResult<ObjItem> d = Run<FuncResult<ObjItem>>(cb => api.APIGetFolderDetail(@"\Docs", cb));
            Assert.True(d.Result, d.Description);
            // The folder's ObjSize equals the 4 bytes of the one file it holds, and the empty Sub
            // counts as its one subfolder.
            Assert.Equal(4, d.ObjValue.ObjSize);
            Assert.Equal(1, d.ObjValue.SubFilesCount);
            Assert.Equal(1, d.ObjValue.SubFolderCount);

            // as DetailModule does: the item carries its new name, no NewName
            ObjItem docs = d.ObjValue;
            docs.ObjName = "Papers";
            docs.ObjCaption = "c+d";
            // With a null new name, the rename is taken from ObjName on the item itself.
            Assert.True(Run<FuncResult<bool>>(cb => api.APIEditFolder(docs, null, cb)).Result);
            ObjItem papers = Run<FuncResult<ObjItem>>(cb => api.APIGetFolderDetail(@"\Papers", cb)).ObjValue;
            Assert.Equal("c+d", papers.ObjCaption);
            Assert.Equal(1, papers.SubFilesCount);
            papers.ObjName = "other";
            // \Other already exists, so renaming to "other" is refused on the case-only match with
            // status 11.
            Assert.Equal(11, Run<FuncResult<bool>>(cb => api.APIEditFolder(papers, null, cb)).status);
        }

        [Fact]
        public void Delete_a_file_and_a_folder()
        {
            LogOn("hugo");
            fx.Put("hugo", @"\Docs\a.txt", new byte[] { 1 });
            fx.Put("hugo", @"\b.txt", new byte[] { 2 });

            // The boolean says whether the target is a folder; deleting \Docs also removes the
            // a.txt inside it.
            Assert.True(Run<FuncResult<bool>>(cb => api.APIDelete(@"\b.txt", false, cb)).Result);
            Assert.True(Run<FuncResult<bool>>(cb => api.APIDelete(@"\Docs", true, cb)).Result);
            Assert.Empty(List("\\"));
            // Deleting the same file again gives status 2; deleting the root is refused with
            // status 4.
            Assert.Equal(2, Run<FuncResult<bool>>(cb => api.APIDelete(@"\b.txt", false, cb)).status);
            Assert.Equal(4, Run<FuncResult<bool>>(cb => api.APIDelete("\\", true, cb)).status);
        }

        [Fact]
        public void Customer_info_and_account_balance()
        {
            LogOn("iris");
            // The 1000 bytes in a subfolder plus the 24 bytes at the root make the 1024
            // FileSpaceUsed asserted below.
            fx.Put("iris", @"\Docs\a.bin", new byte[1000]);
            fx.Put("iris", @"\b.bin", new byte[24]);

            // APIGetCustomerInfo returns only a flag; the account details land in
            // WellaNoSystem.Instance.Customer.
            FuncResult<bool> info = Run<FuncResult<bool>>(cb => api.APIGetCustomerInfo(cb));
            Assert.True(info.Result, info.Description);
            Assert.Equal("iris", WellaNoSystem.Instance.Customer.Username);
            Assert.Equal("iris@test.example", WellaNoSystem.Instance.Customer.EmailAddress);

            FuncResult<AccountBalance> b = Run<FuncResult<AccountBalance>>(cb => api.APIGetAccountBalanceInfo(true, cb));
            Assert.True(b.Result, b.Description);
            Assert.Equal(1024, b.ObjValue.FileSpaceUsed);
            Assert.True(b.ObjValue.Maxspace > b.ObjValue.FileSpaceUsed);
            Assert.True(b.ObjValue.MaxdownloadBytes > 0);
        }

        [Fact]
        public void Log_off_ends_the_session()
        {
            LogOn("jack");
            fx.Put("jack", @"\a.txt", new byte[] { 1 });
            // Once logged off, no call below sends a usable session.
            Assert.True(Run<FuncResult<bool>>(cb => api.APILogOff(cb)).Result);

            // every call now answers "not logged on" (1), the download with a status page
            Assert.Equal(1, Run<FuncResult<List<ObjItem>>>(cb => api.APIGetFileFolderList("\\", true, cb)).status);
            Assert.Equal(1, Upload("\\", "b.txt", new byte[] { 2 }, false).status);
            FuncResult<bool> info = Run<FuncResult<bool>>(cb => api.APIGetCustomerInfo(cb));
            Assert.False(info.Result);
            Assert.Equal(1, info.status);
            FuncResult<ObjItem> r;
            Assert.Null(Download(@"\a.txt", "size=th", out r));
            Assert.Equal(1, r.status);
            Assert.False(string.IsNullOrEmpty(r.Description));
        }

        [Fact]
        public void Missing_paths()
        {
            LogOn("kate");
            // Each call reports a missing path with its own code: 3 for a listing, 2 for details,
            // folder edits and downloads, 4 for a file edit, and 13 in ObjValue for an upload into
            // a missing folder.
            Assert.Equal(3, Run<FuncResult<List<ObjItem>>>(cb => api.APIGetFileFolderList(@"\Nope", true, cb)).status);
            Assert.Equal(2, Run<FuncResult<ObjItem>>(cb => api.APIGetFileDetail(@"\nope.txt", cb)).status);
            Assert.Equal(2, Run<FuncResult<ObjItem>>(cb => api.APIGetFolderDetail(@"\Nope", cb)).status);
            Assert.Equal(2, Run<FuncResult<bool>>(cb => api.APIEditFolder(new ObjItem { ObjPath = @"\Nope" }, "New", cb)).status);
            Assert.Equal(4, Run<FuncResult<bool>>(cb => api.APIEditFile(new ObjItem { ObjPath = @"\nope.txt" }, "x.txt", cb)).status);
            Assert.Equal(13, Upload(@"\Nope", "a.txt", new byte[] { 1 }, false).ObjValue);
            FuncResult<ObjItem> r;
            Assert.Null(Download(@"\nope.txt", "", out r));
            Assert.Equal(2, r.status);
            Assert.Null(Download(@"\nope.txt", "", out r, true));
            Assert.Equal(2, r.status);
        }

        [Fact]
        public void A_download_answered_with_an_http_error_or_a_status_page_in_pieces_fails_with_its_cause()
        {
            FuncResult<ObjItem> r;
            // A bare 500 with no body must come back as a failure whose description names the HTTP
            // code.
            using (Answering(c => { c.Response.StatusCode = 500; return Task.CompletedTask; }))
            {
                Assert.Null(Download(@"\a.txt", "", out r));
                Assert.Contains("500", r.Description);
            }
            using (Answering(async c =>
            {
                // The status page is split mid-line and flushed, with a pause, so the client must
                // read the whole body before it parses RETURN_STATUS and RETURN_STATUSDESCR;
                // reading only the first chunk would give the description "file ".
                await c.Response.WriteAsync("<html><body>\n<p>RETURN_STATUS=2</p>\n<p>RETURN_STATUSDESCR=file ");
                await c.Response.Body.FlushAsync();
                await Task.Delay(300);
                await c.Response.WriteAsync("not found</p>\n</body></html>\n");
            }))
            {
                Assert.Null(Download(@"\a.txt", "", out r));
                Assert.Equal(2, r.status);
                Assert.Equal("file not found", r.Description);
            }
        }

        [Fact]
        public void A_shared_folder_is_used_with_the_share_permission()
        {
            byte[] photo = new byte[] { 0xFF, 0xD8, 1, 2, 3 };
            fx.AddUser("olga", "pw");
            fx.Put("olga", @"\Photos\p1.jpg", photo);
            // The share is granted to the second account with permission 6, less than the owner's
            // 7.
            fx.AddShare("olga", @"\Photos", "pete", 6);
            LogOn("pete");

            // Shares are reached under the double-backslash root, and both the share and its
            // contents carry permission 6.
            ObjItem share = Assert.Single(List(@"\\"));
            Assert.Equal(@"\\Photos", share.ObjPath);
            Assert.Equal(6, share.Permission);
            Assert.True(share.ShareID > 0);
            Assert.Equal(6, Assert.Single(List(@"\\Photos")).Permission);
            FuncResult<ObjItem> r;
            Assert.Equal(photo, Download(@"\\Photos\p1.jpg", "size=pv", out r));
            // Permission 6 allows this upload but refuses the delete below with status 4, and an
            // upload into the share root itself fails with 10 in ObjValue.
            Assert.True(Upload(@"\\Photos", "p2.jpg", photo, false).Result);
            Assert.Equal(4, Run<FuncResult<bool>>(cb => api.APIDelete(@"\\Photos\p1.jpg", false, cb)).status);
            Assert.Equal(10, Upload(@"\\", "p3.jpg", photo, false).ObjValue);

            // what pete uploaded counts against olga's space
            LogOn("olga");
            // Files uploaded into the share are stored in the owner's tree, so the owner's used
            // space is the seeded photo plus the uploaded copy: 2 × 5 bytes.
            Assert.Equal(2 * photo.Length, Run<FuncResult<AccountBalance>>(cb => api.APIGetAccountBalanceInfo(true, cb)).ObjValue.FileSpaceUsed);
        }
    }
}
