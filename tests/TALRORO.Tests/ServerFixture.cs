using System.Text;
using TalroroServer;
using Xunit;

namespace TALRORO.Tests
{
    // Tests that touch the app's static state (WellaNoSystem, the phone stand-in) go in this collection:
    // [Collection("app")]. It runs alone, never beside another collection.
    [CollectionDefinition("app", DisableParallelization = true)]
    public class AppCollection
    {
    }

    // The server replacement, started in-process on a free loopback port with a fresh data folder
    // (use as IClassFixture<ServerFixture>, or new it). Host is what WellaNoSystem.Instance.Host takes.
    public sealed class ServerFixture : IDisposable
    {
        public ServerFixture()
        {
            // A GUID-named folder per fixture keeps each server's data apart and starts it empty.
            DataFolder = Path.Combine(Path.GetTempPath(), "talroro-server-" + Guid.NewGuid().ToString("N"));
            // Port 0 lets the OS pick a free port, so Host must be read back from Server.Address
            // rather than built from this URL.
            Server = ServerApp.Start("http://127.0.0.1:0", DataFolder);
            Host = Server.Address;
        }

        public ServerApp Server { get; }

        // "127.0.0.1:PORT"
        public string Host { get; }

        public string DataFolder { get; }

        // an account (e-mail NAME@test.example); false when the name is taken
        public bool AddUser(string name, string password)
        {
            // A result of 0 means the account was created.
            return Server.AddUser(name, password, name + "@test.example") == 0;
        }

        // folders along path in user's tree, and a file at its end when content is given
        public void Put(string user, string path, byte[] content = null)
        {
            Server.Put(user, path, content);
        }

        // a line of the shares table: grantee sees owner's folder as \\<folder name> with that permission (1-7)
        public void AddShare(string owner, string folder, string grantee, int permission)
        {
            // Fields are '|'-separated, one share per line, so names containing '|' or a newline
            // would corrupt the table.
            File.AppendAllText(Path.Combine(DataFolder, "shares.txt"), owner + "|" + folder + "|" + grantee + "|" + permission + "\n", Encoding.UTF8);
        }

        public void Dispose()
        {
            Server.Dispose();
            // Recursive delete runs after the server is disposed.
            Directory.Delete(DataFolder, true);
        }
    }
}
