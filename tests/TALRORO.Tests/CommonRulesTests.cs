using System.Globalization;
using TALRORO.Common.Classes;
using TALRORO.Common.DataAccess;
using TALRORO.Common.Util;
using Xunit;

namespace TALRORO.Tests
{
    // Rules of TALRORO.Common: the permission gates of the pages' app bars and menus, the server's date text, and a ping that cannot start.
    public class CommonRulesTests
    {
        [Theory]
        // READ gates new/upload (FolderFileList): the NewUpload rule
        [InlineData(PermissionActions.READ, 7, 0, @"\Docs", true)]
        [InlineData(PermissionActions.READ, 6, 0, @"\\Family", true)]
        [InlineData(PermissionActions.READ, 5, 0, @"\\Family", false)]
        [InlineData(PermissionActions.READ, 7, 0, @"\Recycle Bin", false)]
        // DELETE gates the long-press menu, EDIT the rename button (ShowFile): the Edit rule
        [InlineData(PermissionActions.DELETE, 7, 1, @"\Docs\a.txt", true)]
        [InlineData(PermissionActions.DELETE, 6, 1, @"\\Family\a.txt", false)]
        [InlineData(PermissionActions.DELETE, 7, 0, @"\Recycle Bin", false)]
        [InlineData(PermissionActions.EDIT, 0, 0, @"\\Family", true)]
        [InlineData(PermissionActions.EDIT, 7, 1, @"\My Documents\My Encrypted Data\a.txt", false)]
        // OPEN enables download/open/play (ShowFile): the Download rule
        [InlineData(PermissionActions.OPEN, 3, 1, @"\\Family\a.jpg", true)]
        [InlineData(PermissionActions.OPEN, 2, 1, @"\\Family\a.jpg", false)]
        [InlineData(PermissionActions.OPEN, 7, 0, @"\Docs", false)]
        [InlineData(PermissionActions.Download, 2, 1, @"\Docs\a.jpg", false)]
        public void CheckPermission_answers_the_names_the_pages_ask(PermissionActions action, int permission, int objType, string path, bool expected)
        {
            // ObjType 0 is a folder and 1 a file, as the cases' paths show. Only the path and
            // permission change between cases.
            ObjItem item = new ObjItem { ObjID = 5, ObjPath = path, ObjType = objType, Permission = permission };

            Assert.Equal(expected, UIUtil.CheckPermission(item, action));
        }

        [Theory]
        // the share folder's permission alone (FolderFileList at a share root)
        [InlineData(PermissionActions.READ, 6, true)]
        [InlineData(PermissionActions.READ, 3, false)]
        [InlineData(PermissionActions.OPEN, 3, true)]
        public void CheckPermission_by_level(PermissionActions action, int permission, bool expected)
        {
            Assert.Equal(expected, UIUtil.CheckPermission(permission, action));
        }

        [Theory]
        [InlineData("en-US")]
        [InlineData("fi-FI")] // '.' between hours and minutes
        [InlineData("th-TH")] // Buddhist calendar
        public void Server_date_text_is_utc_and_reads_back_under_any_culture(string culture)
        {
            // CurrentCulture is set per thread and restored in finally, so later tests on this
            // thread keep their culture.
            CultureInfo saved = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo(culture);
            try
            {
                // what the list/detail readers get from the server, and what the upload form sends
                DateTime read = StringUtil.StrToDate("2024-01-02 03:04:05");
                // The server's text is read as UTC. For example "2024-01-02 03:04:05" is 03:04:05
                // UTC in every culture, not local time.
                Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc), read.ToUniversalTime());

                Assert.Equal("2024-11-12 13:14:15", StringUtil.DateToUTCStringFull(new DateTime(2024, 11, 12, 13, 14, 15, DateTimeKind.Utc)));
                DateTime now = new DateTime(2024, 11, 12, 13, 14, 15, DateTimeKind.Local);
                // Local time written as UTC text and read back must return the same local instant,
                // so neither direction may use the culture's separators or calendar.
                Assert.Equal(now, StringUtil.StrToDate(StringUtil.DateToUTCStringFull(now)).ToLocalTime());
            }
            finally
            {
                CultureInfo.CurrentCulture = saved;
            }
        }

        [Fact]
        public void Ping_that_cannot_start_tells_the_caller()
        {
            // no host given: no PingCompleted can follow, so the caller must hear it now
            Assert.ThrowsAny<ArgumentException>(() => new MyPing().SendAsync("", 1000, "tok-1"));
        }
    }
}
