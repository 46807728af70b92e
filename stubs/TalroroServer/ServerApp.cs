// Replacement of the company's web API (TALRORO / WellaNo server): every endpoint of the client's APIURLsPool.
// Always HTTP 200 with `<p>KEY=VALUE</p>` bodies, RETURN_STATUS first; df.aspx sends the raw bytes on success.
// Parameters are read from the form, then the query, by any case; the session is the `sesID` of the query.
// Dates go out as `yyyy-MM-dd HH:mm:ss`, UTC, invariant culture. Data layout and shares table: Store.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace TalroroServer
{
    public sealed class ServerApp : IDisposable
    {
        private sealed class Call
        {
            public HttpContext Http;
            public IFormCollection Form;
            public Account User;
            public string Descr;
            public byte[] Bytes;
            public List<KeyValuePair<string, string>> Out = new List<KeyValuePair<string, string>>();

            public string P(string name)
            {
                Microsoft.Extensions.Primitives.StringValues v;
                if ((Form != null && Form.TryGetValue(name, out v)) || Http.Request.Query.TryGetValue(name, out v))
                {
                    return v.ToString();
                }
                return "";
            }

            public Call Put(string key, object value)
            {
                Out.Add(new KeyValuePair<string, string>(key, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)));
                return this;
            }
        }

        private readonly WebApplication app;
        private readonly object gate = new object();
        private readonly Dictionary<string, Account> sessions = new Dictionary<string, Account>();
        private readonly Dictionary<string, (Func<Call, int> Run, bool Session, int Fail)> routes;

        public Store Store { get; }

        // "127.0.0.1:PORT", as the client's WellaNoSystem.Instance.Host
        public string Address { get; private set; }

        private ServerApp(WebApplication app, Store store)
        {
            this.app = app;
            Store = store;
            routes = new Dictionary<string, (Func<Call, int>, bool, int)>(StringComparer.OrdinalIgnoreCase)
            {
                ["/API/redirect.aspx"] = (Redirect, false, 1),
                ["/API/Secure/APILogon.aspx"] = (Logon, false, 1),
                ["/API/secure/createuser.aspx"] = (CreateUser, false, 2),
                ["/API/secure/CustomerInfo.aspx"] = (CustomerInfo, true, 1),
                ["/API/secure/AccountBalance.aspx"] = (Balance, true, 1),
                ["/API/file/GetFolderFileList.aspx"] = (List, true, 3),
                ["/API/file/Upload.aspx"] = (Upload, true, 4),
                ["/API/file/deletepaths.aspx"] = (Delete, true, 3),
                ["/API/file/neweditfolder.aspx"] = (EditFolder, true, 3),
                ["/API/file/EditFile.aspx"] = (EditFile, true, 9),
                ["/API/file/getfiledetail.aspx"] = (FileDetail, true, 5),
                ["/API/file/getfolderdetail.aspx"] = (FolderDetail, true, 5),
                ["/file/df.aspx"] = (Download, true, 5),
            };
        }

        // Starts listening on url (port 0 = a free one) with its data in dataFolder; Dispose stops it.
        public static ServerApp Start(string url, string dataFolder, long maxSpace = 2L << 30)
        {
            WebApplicationBuilder b = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            b.Logging.ClearProviders();
            b.WebHost.UseUrls(url);
            b.WebHost.ConfigureKestrel(o => o.Limits.MaxRequestBodySize = null);
            b.Services.Configure<FormOptions>(o => o.MultipartBodyLengthLimit = long.MaxValue);
            WebApplication app = b.Build();
            ServerApp s = new ServerApp(app, new Store(dataFolder, maxSpace));
            app.Run(s.Handle);
            app.StartAsync().GetAwaiter().GetResult();
            s.Address = new Uri(app.Urls.First()).Authority;
            return s;
        }

        public void WaitForShutdown()
        {
            app.WaitForShutdown();
        }

        public void Dispose()
        {
            app.StopAsync().GetAwaiter().GetResult();
            app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        // Seeding for tests and operators: an account, and folders/files in its tree (see Store.Put).
        public int AddUser(string name, string password, string email)
        {
            lock (gate)
            {
                return Store.CreateUser(name, password, email);
            }
        }

        public void Put(string user, string path, byte[] content)
        {
            lock (gate)
            {
                Store.Put(user, path, content);
            }
        }

        private async Task Handle(HttpContext ctx)
        {
            Call c = new Call { Http = ctx };
            if (ctx.Request.HasFormContentType)
            {
                c.Form = await ctx.Request.ReadFormAsync();
            }
            (Func<Call, int> Run, bool Session, int Fail) r;
            int st;
            lock (gate)
            {
                if (!routes.TryGetValue(ctx.Request.Path.Value ?? "", out r))
                {
                    r = (null, false, 2);
                }
                try
                {
                    st = r.Run == null ? Fail(c, 2, "unknown call")
                        : r.Session && !sessions.TryGetValue(c.P("sesID"), out c.User) ? Fail(c, 1, "not logged on")
                        : r.Run(c);
                }
                catch (Exception e)
                {
                    c.Out.Clear();
                    c.Bytes = null;
                    st = Fail(c, r.Fail, e.Message);
                }
            }
            if (c.Bytes != null)
            {
                ctx.Response.ContentType = "application/octet-stream";
                ctx.Response.ContentLength = c.Bytes.Length;
                await ctx.Response.Body.WriteAsync(c.Bytes);
                return;
            }
            StringBuilder sb = new StringBuilder("<html><body>\n");
            sb.Append("<p>RETURN_STATUS=").Append(st).Append("</p>\n");
            sb.Append("<p>RETURN_STATUSDESCR=").Append(c.Descr ?? (st == 0 ? "OK" : "failed")).Append("</p>\n");
            foreach (KeyValuePair<string, string> kv in c.Out)
            {
                // a value must hold no '<' (the client's reader would run into the next entry)
                sb.Append("<p>").Append(kv.Key).Append('=').Append((kv.Value ?? "").Replace("<", "")).Append("</p>\n");
            }
            byte[] body = Encoding.UTF8.GetBytes(sb.Append("</body></html>\n").ToString());
            ctx.Response.ContentType = "text/html; charset=utf-8";
            ctx.Response.ContentLength = body.Length;
            await ctx.Response.Body.WriteAsync(body);
        }

        private static int Fail(Call c, int status, string descr)
        {
            c.Descr = descr;
            return status;
        }

        private int Redirect(Call c)
        {
            c.Put("RETURN_WEBAPPURL", "http://" + c.Http.Request.Host.Value);
            return 0;
        }

        private int Logon(Call c)
        {
            if (string.Equals(c.P("Logoff"), "true", StringComparison.OrdinalIgnoreCase))
            {
                sessions.Remove(c.P("sesID"));
                return 0;
            }
            Account a = Store.Find(c.P("username"));
            if (a == null || !Store.CheckPassword(a, c.P("password")))
            {
                return Fail(c, 1, "wrong user name or password");
            }
            string id = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
            sessions[id] = a;
            c.Put("RETURN_SESSIONID", id).Put("RETURN_CUSTOMERID", a.Id).Put("RETURN_PARENTID", 0).Put("RETURN_USERTYPE", "F");
            return 0;
        }

        private int CreateUser(Call c)
        {
            int st = Store.CreateUser(c.P("username"), c.P("password"), c.P("email"));
            if (st == 0)
            {
                c.Put("RETURN_NEEDCONFIRM", "false").Put("RETURN_CUSTOMERID", Store.Find(c.P("username")).Id);
            }
            return st;
        }

        private int CustomerInfo(Call c)
        {
            c.Put("RETURN_CUSTOMERID", c.User.Id).Put("RETURN_USERNAME", c.User.Name).Put("RETURN_PASSWORD", "").Put("RETURN_EMAIL", c.User.Email);
            foreach (string k in new[] { "FIRSTNAME", "LASTNAME", "ADDRESSLINE1", "ADDRESSLINE2", "CITY", "STATEID", "ZIP", "COUNTRYID", "HOMEPHONENUMBER", "CELLPHONENUMBER", "REFERALID" })
            {
                c.Put("RETURN_" + k, "");
            }
            c.Put("RETURN_USERTYPE", "F").Put("RETURN_PARENTID", 0);
            return 0;
        }

        private int Balance(Call c)
        {
            c.Put("RETURN_MAXSPACE", Store.MaxSpace).Put("RETURN_FILESPACEUSED", c.User.Root.TotalSize()).Put("RETURN_CASHBALANCE", 0)
                .Put("RETURN_MAXDOWNLOADBYTES", Store.MaxDownload).Put("RETURN_USEDDOWNLOADBYTES", c.User.UsedDownload);
            return 0;
        }

        // one list entry: all 13 keys the client reads, every time
        private static void Entry(Call c, string path, Node n, string name, long shareId, int perm)
        {
            c.Put("RETURN_OBJPATH", path).Put("RETURN_OBJID", n.Id).Put("RETURN_OBJNAME", name).Put("RETURN_OBJTYPE", n.IsFile ? 1 : 0)
                .Put("RETURN_OBJSIZE", n.TotalSize()).Put("RETURN_SUBFILESCOUNT", n.Kids.Count(k => k.IsFile))
                .Put("RETURN_SUBFOLDERSCOUNT", n.Kids.Count(k => !k.IsFile)).Put("RETURN_MODIFYTIME", Store.Date(n.Modified))
                .Put("RETURN_SHAREID", shareId).Put("RETURN_PERMISSIONID", perm).Put("RETURN_MD5CODE", n.Md5)
                .Put("RETURN_CREATEID", n.Creator).Put("RETURN_CREATETIME", Store.Date(n.Created));
        }

        // the folder itself first (the client skips it, and needs at least one entry), then folders, then files
        private int List(Call c)
        {
            string path = c.P("parentpath");
            Loc l = Store.Resolve(c.User, path);
            if (l == null || (l.Node != null && l.Node.IsFile))
            {
                return Fail(c, 3, "folder not found");
            }
            if (l.Node == null)
            {
                Entry(c, path, new Node { Created = DateTime.UtcNow, Modified = DateTime.UtcNow }, "", 0, 0);
                foreach (Share s in l.Shares)
                {
                    Entry(c, "\\\\" + s.Name, s.Folder, s.Name, s.Id, s.Perm);
                }
                return 0;
            }
            Entry(c, path, l.Node, l.Node.Name, l.ShareId, l.Perm);
            foreach (Node k in l.Node.Kids.OrderBy(k => k.IsFile).ThenBy(k => k.Name, StringComparer.OrdinalIgnoreCase))
            {
                Entry(c, Store.Child(path, k.Name), k, k.Name, l.ShareId, l.Perm);
            }
            return 0;
        }

        private int Upload(Call c)
        {
            Loc l = Store.Resolve(c.User, c.P("folderpath"));
            if (l == null || (l.Node != null && l.Node.IsFile))
            {
                return Fail(c, 13, "folder not found");
            }
            if (l.Node == null || l.Perm < 6)
            {
                return Fail(c, 10, "no permission");
            }
            int num;
            IReadOnlyList<IFormFile> files = c.Form == null ? new List<IFormFile>() : c.Form.Files.GetFiles("Filedata");
            if (!int.TryParse(c.P("numFiles"), out num) || num < 1 || files.Count < num)
            {
                return Fail(c, 2, "no files");
            }
            bool overwrite = string.Equals(c.P("overwrite"), "true", StringComparison.OrdinalIgnoreCase);
            for (int i = 0; i < num; i++)
            {
                string name = c.P("fileName" + i);
                long size;
                if (!Store.ValidName(name) || !long.TryParse(c.P("fileSize" + i), out size) || size < 0)
                {
                    return Fail(c, 2, "bad file name or size");
                }
                // the client's last part carries 2 bytes more (its closing CRLF): keep fileSize bytes
                byte[] data = new byte[size];
                using (Stream s = files[i].OpenReadStream())
                {
                    if (s.ReadAtLeast(data, data.Length, false) < size)
                    {
                        return Fail(c, 4, "file shorter than its size");
                    }
                }
                Node n = l.Node.Kid(name);
                if (n != null && (!n.IsFile || !overwrite))
                {
                    return Fail(c, n.IsFile ? 8 : 4, "name exists");
                }
                string prev = c.P("previousModifyTime" + i);
                if (n != null && prev != "" && Store.Date(Store.ParseDate(prev)) != Store.Date(n.Modified))
                {
                    return Fail(c, 9, "file changed meanwhile");
                }
                if (l.Owner.Root.TotalSize() - (n == null ? 0 : n.Size) + size > Store.MaxSpace)
                {
                    return Fail(c, 7, "no space");
                }
                if (n == null)
                {
                    n = Store.NewNode(l.Owner, name, true, c.User.Id);
                    n.Created = Store.ParseDate(c.P("createTime" + i));
                    l.Node.Kids.Add(n);
                }
                n.Caption = c.P("fileCaption" + i) != "" ? c.P("fileCaption" + i) : n.Caption;
                n.Descr = c.P("fileDescr" + i) != "" ? c.P("fileDescr" + i) : n.Descr;
                Store.WriteFile(l.Owner, n, data, Store.ParseDate(c.P("modifyTime" + i)));
                Store.Save(l.Owner);
                c.Put("RETURN_FILEID", n.Id);
            }
            return 0;
        }

        private int Delete(Call c)
        {
            string sep = c.P("separator") == "" ? "|" : c.P("separator");
            List<Loc> found = new List<Loc>();
            foreach (bool isFile in new[] { false, true })
            {
                foreach (string p in c.P(isFile ? "filePath" : "folderPath").Split(sep, StringSplitOptions.RemoveEmptyEntries))
                {
                    Loc l = Store.Resolve(c.User, p);
                    if (l == null || (l.Node == null && isFile) || (l.Node != null && l.Node.IsFile != isFile))
                    {
                        return Fail(c, 2, "not found: " + p);
                    }
                    if (l.Parent == null || l.Perm < 7)
                    {
                        return Fail(c, 4, "no permission: " + p);
                    }
                    found.Add(l);
                }
            }
            if (found.Count == 0)
            {
                return Fail(c, 2, "nothing to delete");
            }
            foreach (Loc l in found)
            {
                l.Parent.Kids.Remove(l.Node);
                Store.DropBlobs(l.Owner, l.Node);
                Store.Save(l.Owner);
            }
            return 0;
        }

        // with newFolderName: rename (and caption/description) folderPath; without: create the folder folderPath
        private int EditFolder(Call c)
        {
            string path = c.P("folderPath");
            string newName = c.P("newFolderName");
            Loc l;
            if (newName != "")
            {
                l = Store.Resolve(c.User, path);
                if (l == null || (l.Node != null && l.Node.IsFile))
                {
                    return Fail(c, 2, "folder not found");
                }
                if (l.Parent == null || l.Perm < 7)
                {
                    return Fail(c, l.Parent == null ? 7 : 8, "no permission");
                }
                if (!Store.ValidName(newName))
                {
                    return Fail(c, 4, "bad name");
                }
                Node o = l.Parent.Kid(newName);
                if (o != null && o != l.Node)
                {
                    return Fail(c, 11, "name exists");
                }
                l.Node.Name = newName;
            }
            else
            {
                string[] pn = Store.Split(path);
                Loc p = Store.Resolve(c.User, pn[0]);
                if (p == null || (p.Node != null && p.Node.IsFile))
                {
                    return Fail(c, 2, "parent not found");
                }
                if (p.Node == null || p.Perm < 6)
                {
                    return Fail(c, 8, "no permission");
                }
                if (!Store.ValidName(pn[1]))
                {
                    return Fail(c, 4, "bad name");
                }
                Node o = p.Node.Kid(pn[1]);
                if (o != null)
                {
                    return Fail(c, o.IsFile ? 5 : 11, "name exists");
                }
                l = new Loc { Owner = p.Owner, Node = Store.NewNode(p.Owner, pn[1], false, c.User.Id) };
                p.Node.Kids.Add(l.Node);
            }
            l.Node.Caption = c.P("folderCaption");
            l.Node.Descr = c.P("folderDescr");
            Store.Save(l.Owner);
            return 0;
        }

        private int EditFile(Call c)
        {
            Loc l = Store.Resolve(c.User, c.P("filePath"));
            string name = c.P("fileName");
            if (l == null || l.Node == null || !l.Node.IsFile)
            {
                return Fail(c, 4, "file not found");
            }
            if (l.Perm < 7)
            {
                return Fail(c, 8, "no permission");
            }
            if (!Store.ValidName(name))
            {
                return Fail(c, 9, "bad name");
            }
            Node o = l.Parent.Kid(name);
            if (o != null && o != l.Node)
            {
                return Fail(c, 11, "name exists");
            }
            l.Node.Name = name;
            l.Node.Caption = c.P("fileCaption");
            l.Node.Descr = c.P("fileDescr");
            Store.Save(l.Owner);
            return 0;
        }

        private int FileDetail(Call c)
        {
            Loc l = Store.Resolve(c.User, c.P("filePath"));
            if (l == null || l.Node == null || !l.Node.IsFile)
            {
                return Fail(c, 2, "file not found");
            }
            Node n = l.Node;
            c.Put("RETURN_FILEID", n.Id).Put("RETURN_CUSTOMERID", l.Owner.Id).Put("RETURN_PARENTID", l.Parent.Id).Put("RETURN_FILENAME", n.Name)
                .Put("RETURN_FILECAPTION", n.Caption).Put("RETURN_FILEDESCR", n.Descr).Put("RETURN_CREATETIME", Store.Date(n.Created))
                .Put("RETURN_MODIFYTIME", Store.Date(n.Modified)).Put("RETURN_FILESIZE", n.Size).Put("RETURN_PHOTOWIDTH", 0)
                .Put("RETURN_PHOTOHEIGHT", 0).Put("RETURN_CREATORID", n.Creator).Put("RETURN_MD5CODE", n.Md5);
            return 0;
        }

        private int FolderDetail(Call c)
        {
            Loc l = Store.Resolve(c.User, c.P("folderPath"));
            if (l == null || l.Node == null || l.Node.IsFile)
            {
                return Fail(c, 2, "folder not found");
            }
            Node n = l.Node;
            c.Put("RETURN_FOLDERID", n.Id).Put("RETURN_CUSTOMERID", l.Owner.Id).Put("RETURN_PARENTID", l.Parent == null ? 0 : l.Parent.Id)
                .Put("RETURN_FOLDERNAME", n.Name).Put("RETURN_FOLDERCAPTION", n.Caption).Put("RETURN_FOLDERDESCR", n.Descr)
                .Put("RETURN_CREATETIME", Store.Date(n.Created)).Put("RETURN_MODIFYTIME", Store.Date(n.Modified))
                .Put("RETURN_FOLDERSIZE", n.TotalSize()).Put("RETURN_CREATORID", n.Creator)
                .Put("RETURN_SUBFILESCOUNT", n.Kids.Count(k => k.IsFile)).Put("RETURN_SUBFOLDERSCOUNT", n.Kids.Count(k => !k.IsFile));
            return 0;
        }

        // size=th|pv get the same bytes as the original; only a full download counts against the allowance.
        // The web links of FileSystemUtil name the file by fileID (in the share shareID when share=true) instead of filePath.
        private int Download(Call c)
        {
            Loc l = c.P("filePath") == "" && c.P("fileID") != "" ? Store.ResolveId(c.User, c.P("fileID"), c.P("share") == "true" ? c.P("shareID") : null)
                : Store.Resolve(c.User, c.P("filePath"));
            if (l == null || l.Node == null || !l.Node.IsFile)
            {
                return Fail(c, 2, "file not found");
            }
            if (l.Perm < 3)
            {
                return Fail(c, 4, "no permission");
            }
            c.Bytes = File.ReadAllBytes(Store.Blob(l.Owner, l.Node.Id));
            if (c.P("size") == "")
            {
                c.User.UsedDownload += c.Bytes.Length;
                Store.Save(c.User);
            }
            return 0;
        }
    }
}
