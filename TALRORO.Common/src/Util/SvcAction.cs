/*
 * Internal choice of service action, numbered Start 0, Stop 1 and Reboot 2.
 */
using System.ServiceProcess;

namespace TALRORO.Common.Util
{
    enum SvcAction { Start, Stop, Reboot }
}
