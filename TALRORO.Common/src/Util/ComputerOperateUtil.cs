/*
 * Locks, logs off, shuts down or restarts the local Windows machine. The first two use user32
 * calls, and the last two write a shutdown command to a hidden cmd.exe.
 */
using System.Security.Permissions;
using System.Runtime.InteropServices;

namespace TALRORO.Common.Util
{
    public class ComputerOperateUtil
    {
        [DllImport("user32.dll")]
        private static extern void LockWorkStation();

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        private static extern int ExitWindowsEx(int a, int b);
        public static void LockComputer()
        {
            LockWorkStation();
        }

        /// <summary>
        /// Flags of 0 ask ExitWindowsEx for a plain logoff of the current user; the return value is
        /// ignored.
        /// </summary>
        public static void LogoffComputer()
        {
            ExitWindowsEx(0, 0);
        }

        public static void ShutDownComputer()
        {
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            process.StartInfo.FileName = "cmd.exe";
            // Standard input must be redirected so the command can be written to the shell, and
            // UseShellExecute must be false for any redirection.
            process.StartInfo.RedirectStandardInput = true;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.RedirectStandardError = true;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = true;
            process.Start();
            // -s shuts down and -t 0 sets a zero-second delay; the method returns without waiting
            // for the command.
            process.StandardInput.WriteLine("shutdown -s -t 0");
        }

        public static void RestartComputer()
        {
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            process.StartInfo.FileName = "cmd.exe";
            process.StartInfo.RedirectStandardInput = true;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.RedirectStandardError = true;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = true;
            process.Start();
            // -r restarts instead of shutting down, again with no delay.
            process.StandardInput.WriteLine("shutdown -r -t 0");
        }
    }
}
