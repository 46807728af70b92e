using PhoneHost;
using Xunit;

namespace TALRORO.Tests
{
    // A job of the app run as a person does: the server replacement started, the app started in the host
    // on a fresh isolated store and pointed at that server, typed commands.
    [Collection("app")]
    public abstract class AppJobTest : IDisposable
    {
        /// <summary>
        /// Initialised before the constructor body runs, so Phone.Start below can already read
        /// Server.Host.
        /// </summary>
        protected readonly ServerFixture Server = new ServerFixture();
        protected readonly Phone Phone;

        protected AppJobTest()
        {
            Phone = Phone.Start(Server.Host, true);
        }

        // a message box as the host prints it
        protected static string Box(string text)
        {
            return "[MessageBox] " + text;
        }

        // the type name of the page shown
        protected string PageName
        {
            get { return Phone.Page.GetType().Name; }
        }

        // one typed command with the answers to the questions it raises; returns what the phone printed
        protected string Run(string command, params string[] answers)
        {
            return Phone.Run(command, answers);
        }

        // an account on the server (made here unless it exists), logged on through the log-on page
        protected string LogOn(string user, string password = "pw")
        {
            // LogOnWith helpers add the same user first, so this relies on AddUser leaving an
            // existing account as it is.
            Server.AddUser(user, password);
            Run("type txtName " + user);
            Run("type txtPassword " + password);
            // The page after the tap is checked by the caller, not here.
            return Run("tap btnLogon");
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}
