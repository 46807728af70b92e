/*
 * Mirrors Win32 SECURITY_ATTRIBUTES, whose Length field holds the structure's size in bytes.
 */
using System;

namespace TALRORO.Common.Util
{
	public struct SECURITY_ATTRIBUTES
    {    
		public int Length;        
        public IntPtr lpSecurityDescriptor;
		public bool bInheritHandle;
	}
}
