/*
 * Event arguments carrying a writable Canceled flag, with a delegate type that receives them.
 */
using System;

namespace TALRORO.WindowsPhoneDataEntities.MOD
{
    public delegate void CancelEventHandler(object sender, CancelEventArg arg);

    public class CancelEventArg : EventArgs
    {
        public bool Canceled { get; set; }
    }
}
