/*
 * Mirrors Win32 PROCESS_INFORMATION, which holds process and thread handles plus their numeric
 * IDs.
 */
using System;

namespace TALRORO.Common.Util
{
    public struct PROCESS_INFORMATION
    {
        public IntPtr hProcess;
        public IntPtr hThread;
        public int dwProcessID;
        public int dwThreadID;
    }
}
