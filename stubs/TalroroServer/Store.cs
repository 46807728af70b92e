// Replacement of the company's web API (TALRORO / WellaNo server): accounts, per-user storage trees and shares on disk.
//
// Data folder (--data):
//   users/<name>/account.json   the account (id, e-mail, salted password hash, download counter) and its whole tree
//                               (folders and files: id, name, size, MD5, caption, description, times, creator)
//   users/<name>/blobs/<id>     the bytes of file <id>
//   shares.txt                  the shares table, read on every call; see SharesFor
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace TalroroServer
{
    public class Node
    {
        public long Id;
        public string Name = "";
        public bool IsFile;
        public long Size;
        public string Md5 = "";
        public string Caption = "";
        public string Descr = "";
        public DateTime Created;
        public DateTime Modified;
        public long Creator;
        public List<Node> Kids = new List<Node>();

        public long TotalSize()
        {
            return IsFile ? Size : Kids.Sum(k => k.TotalSize());
        }

        public Node Kid(string name)
        {
            return Kids.FirstOrDefault(k => string.Equals(k.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class Account
    {
        public long Id;
        public string Name;
        public string Email;
        public string Salt;
        public string Hash;
        public long UsedDownload;
        public long NextId = 1;
        public Node Root;
    }

    public class Share
    {
        public long Id;
        public string Name;
        public Account Owner;
        public Node Folder;
        public int Perm;
    }

    // Where a path leads: the account whose tree holds it, the node (null for `\\`), its parent (null for a root:
    // `\`, `\\` or a share's folder seen as `\\Name`), the caller's permission and share id; Shares when it is `\\`.
    public class Loc
    {
        public Account Owner;
        public Node Node;
        public Node Parent;
        public int Perm;
        public long ShareId;
        public List<Share> Shares;
    }

    public class Store
    {
        private const string EmailRx = @"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$";
        private static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        private readonly string dir;
        private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        public long MaxSpace;
        public long MaxDownload = 10L << 30;

        public Store(string dataFolder, long maxSpace)
        {
            dir = Path.GetFullPath(dataFolder);
            MaxSpace = maxSpace;
            Directory.CreateDirectory(Path.Combine(dir, "users"));
            foreach (string f in Directory.GetFiles(Path.Combine(dir, "users"), "account.json", SearchOption.AllDirectories))
            {
                Account a = JsonSerializer.Deserialize<Account>(File.ReadAllText(f), Json);
                accounts[a.Name] = a;
            }
        }

        public static string Date(DateTime d)
        {
            return d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        // a date the client sent (no zone = UTC); empty or unreadable = now
        public static DateTime ParseDate(string s)
        {
            DateTime d;
            return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out d) && d.Year > 1970 ? d : DateTime.UtcNow;
        }

        public static bool ValidName(string n)
        {
            return !string.IsNullOrEmpty(n) && n != "." && n != ".." && !n.EndsWith(" ") && !n.EndsWith(".")
                && n.IndexOfAny("\\/:*?\"<>|".ToCharArray()) < 0 && !n.Any(char.IsControl);
        }

        // `\A\b` -> (`\A`, `b`); `\A` -> (`\`, `A`); `\\S` -> (`\\`, `S`)
        public static string[] Split(string path)
        {
            path = path.TrimEnd('\\');
            int i = path.LastIndexOf('\\');
            string parent = i < 0 ? "" : path.Substring(0, i);
            return new[] { parent == "" ? "\\" : parent == "\\" ? "\\\\" : parent, path.Substring(i + 1) };
        }

        public static string Child(string parent, string name)
        {
            return parent.EndsWith("\\") ? parent + name : parent + "\\" + name;
        }

        private static string[] Segs(string path)
        {
            return path.Split('\\', StringSplitOptions.RemoveEmptyEntries);
        }

        private static string HashOf(string password, string salt)
        {
            return Convert.ToHexString(Rfc2898DeriveBytes.Pbkdf2(password, Convert.FromHexString(salt), 10000, HashAlgorithmName.SHA256, 32));
        }

        public string Blob(Account a, long id)
        {
            return Path.Combine(dir, "users", a.Name, "blobs", id.ToString(CultureInfo.InvariantCulture));
        }

        public void Save(Account a)
        {
            string f = Path.Combine(dir, "users", a.Name, "account.json");
            File.WriteAllText(f + ".tmp", JsonSerializer.Serialize(a, Json));
            File.Move(f + ".tmp", f, true);
        }

        public Account Find(string nameOrEmail)
        {
            Account a;
            return accounts.TryGetValue(nameOrEmail ?? "", out a) ? a
                : accounts.Values.FirstOrDefault(x => string.Equals(x.Email, nameOrEmail, StringComparison.OrdinalIgnoreCase));
        }

        public bool CheckPassword(Account a, string password)
        {
            return HashOf(password ?? "", a.Salt) == a.Hash;
        }

        // createuser's statuses: 0 created, 1 name taken, 2 bad name or password, 3 bad or used e-mail
        public int CreateUser(string name, string password, string email)
        {
            email = email ?? "";
            if (!Regex.IsMatch(name ?? "", @"^\w+$") || string.IsNullOrEmpty(password))
            {
                return 2;
            }
            if (accounts.ContainsKey(name))
            {
                return 1;
            }
            if (!Regex.IsMatch(email, EmailRx) || accounts.Values.Any(x => string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase)))
            {
                return 3;
            }
            Account a = new Account { Id = accounts.Values.Select(x => x.Id).DefaultIfEmpty(0).Max() + 1, Name = name, Email = email };
            a.Salt = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            a.Hash = HashOf(password, a.Salt);
            a.Root = NewNode(a, "", false, a.Id);
            Directory.CreateDirectory(Path.Combine(dir, "users", name, "blobs"));
            accounts[name] = a;
            Save(a);
            return 0;
        }

        public Node NewNode(Account owner, string name, bool isFile, long creator)
        {
            DateTime now = DateTime.UtcNow;
            return new Node { Id = owner.NextId++, Name = name, IsFile = isFile, Created = now, Modified = now, Creator = creator };
        }

        public void WriteFile(Account owner, Node n, byte[] content, DateTime modified)
        {
            File.WriteAllBytes(Blob(owner, n.Id), content);
            n.Size = content.Length;
            n.Md5 = Convert.ToHexString(MD5.HashData(content)).ToLowerInvariant();
            n.Modified = modified;
        }

        public void DropBlobs(Account owner, Node n)
        {
            if (n.IsFile)
            {
                File.Delete(Blob(owner, n.Id));
            }
            foreach (Node k in n.Kids)
            {
                DropBlobs(owner, k);
            }
        }

        // Seeds user's tree: makes the folders of path, and a file with content at its end when content is not null.
        public void Put(string user, string path, byte[] content)
        {
            Account a = accounts[user];
            Node n = a.Root;
            string[] segs = Segs(path);
            for (int i = 0; i < segs.Length; i++)
            {
                bool file = content != null && i == segs.Length - 1;
                Node k = n.Kid(segs[i]);
                if (k == null)
                {
                    k = NewNode(a, segs[i], file, a.Id);
                    n.Kids.Add(k);
                }
                if (file)
                {
                    WriteFile(a, k, content, DateTime.UtcNow);
                }
                n = k;
            }
            Save(a);
        }

        // shares.txt: one share a line, `owner|folder|grantee|permission`, e.g. `alice|\Photos\2024|bob|6`.
        // Blank lines and lines starting with # are skipped; the share id is the line number (from 1).
        // permission: 1-2 list and details, 3-5 also download, 6 also upload and new folders, 7 also rename and delete.
        // The grantee sees the folder as `\\<folder name>` (`\\<folder name> (<owner>)` when two have one name).
        public List<Share> SharesFor(Account user)
        {
            List<Share> list = new List<Share>();
            string f = Path.Combine(dir, "shares.txt");
            string[] lines = File.Exists(f) ? File.ReadAllLines(f, Encoding.UTF8) : new string[0];
            for (int i = 0; i < lines.Length; i++)
            {
                string[] p = lines[i].Split('|');
                Account owner;
                int perm;
                if (lines[i].TrimStart().StartsWith("#") || p.Length != 4 || !string.Equals(p[2].Trim(), user.Name, StringComparison.OrdinalIgnoreCase)
                    || !accounts.TryGetValue(p[0].Trim(), out owner) || !int.TryParse(p[3].Trim(), out perm) || perm < 1)
                {
                    continue;
                }
                Loc l = Walk(new Loc { Owner = owner, Node = owner.Root }, Segs(p[1].Trim()));
                if (l == null || l.Node.IsFile)
                {
                    continue;
                }
                string name = l.Node.Name == "" ? owner.Name : l.Node.Name;
                if (list.Any(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)))
                {
                    name += " (" + owner.Name + ")";
                }
                list.Add(new Share { Id = i + 1, Name = name, Owner = owner, Folder = l.Node, Perm = Math.Min(perm, 7) });
            }
            return list;
        }

        // `\...` in user's own tree (permission 7); `\\` the shares; `\\Name\...` inside a share; null when not found
        public Loc Resolve(Account user, string path)
        {
            path = path ?? "";
            if (path.StartsWith("\\\\"))
            {
                string[] segs = Segs(path);
                List<Share> shares = SharesFor(user);
                if (segs.Length == 0)
                {
                    return new Loc { Owner = user, Perm = 1, Shares = shares };
                }
                Share s = shares.FirstOrDefault(x => string.Equals(x.Name, segs[0], StringComparison.OrdinalIgnoreCase));
                return s == null ? null : Walk(new Loc { Owner = s.Owner, Node = s.Folder, Perm = s.Perm, ShareId = s.Id }, segs.Skip(1).ToArray());
            }
            return path.StartsWith("\\") ? Walk(new Loc { Owner = user, Node = user.Root, Perm = 7 }, Segs(path)) : null;
        }

        // the node with that id in user's own tree, or in the share shareId when it is not null; null when not found
        public Loc ResolveId(Account user, string id, string shareId)
        {
            Share s = shareId == null ? null : SharesFor(user).FirstOrDefault(x => x.Id.ToString(CultureInfo.InvariantCulture) == shareId);
            if (shareId != null && s == null)
            {
                return null;
            }
            return FindId(s == null ? new Loc { Owner = user, Node = user.Root, Perm = 7 } : new Loc { Owner = s.Owner, Node = s.Folder, Perm = s.Perm, ShareId = s.Id }, id);
        }

        private static Loc FindId(Loc l, string id)
        {
            foreach (Node k in l.Node.Kids)
            {
                Loc f = new Loc { Owner = l.Owner, Node = k, Parent = l.Node, Perm = l.Perm, ShareId = l.ShareId };
                f = k.Id.ToString(CultureInfo.InvariantCulture) == id ? f : FindId(f, id);
                if (f != null)
                {
                    return f;
                }
            }
            return null;
        }

        private static Loc Walk(Loc l, string[] segs)
        {
            foreach (string s in segs)
            {
                Node k = l.Node.Kid(s);
                if (k == null || l.Node.IsFile)
                {
                    return null;
                }
                l.Parent = l.Node;
                l.Node = k;
            }
            return l;
        }
    }
}
