/*
 * Picks the index of the monitor that should host a window of a given width, starting at a given
 * point, using the bounds of each screen from Windows Forms.
 */
using TALRORO.Common.Components;
using Microsoft.Win32;
using NativeWebRTCInterop;
using System.Diagnostics.CodeAnalysis;
using System.Net.Sockets;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using TALRORO.Common.Util;
using TALRORO.Common.Properties;
using System.Xml.Serialization;
using System.Runtime.ConstrainedExecution;

namespace TALRORO.Common.Util
{
    public class GetAppPosition
    {
        public GetAppPosition()
        {
        }


        //判断一个点的坐标在哪个屏幕
        public int GetScreenNum(System.Drawing.Point point,  int width)
        {
            int flag = 0;
            int i = 0;

            // A screen qualifies when point.X is at or past its left edge and more than width / 2
            // (integer division) remains to its right. A later qualifying screen overwrites an
            // earlier one, 0 is returned when none qualify, and Y is ignored.
            foreach (System.Windows.Forms.Screen s in System.Windows.Forms.Screen.AllScreens)
            {
                if (point.X >= s.Bounds.X)
                {

                    if (s.Bounds.X + s.Bounds.Width - point.X > width / 2)


                        flag = i;
                }

                i++;
            }

            return (flag);
        }




    }
}
