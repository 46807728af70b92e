/*
 * Sequential layout mirrors the Win32 COPYDATASTRUCT: a tag, a byte count and a data pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace TALRORO.Common.Classes
{
    [StructLayout(LayoutKind.Sequential)]
    public struct COPYDATASTRUCT_CODEC
    {
        public IntPtr dwData;
        public int cbData;
        public IntPtr lpData;
    }
}
