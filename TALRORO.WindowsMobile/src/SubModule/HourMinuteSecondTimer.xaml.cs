/*
 * Shows a recorded minute count as text. Each AddMinut call adds to the value already shown rather
 * than replacing it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using TALRORO.Common.Util;
using TALRORO.WindowsMobileLibrary;

namespace TALRORO.WindowsMobile.SubModule
{
    public partial class HourMinuteSecondTimer : ControlBase
    {
        public HourMinuteSecondTimer()
        {
            InitializeComponent();
        }

      

        public void AddMinut(int minute)
        {
            this.recordTimeMinute.Text = SetTimeToString(minute);
        } 
      
        private string SetTimeToString(int date)
        {
            // The sum is zero-padded to two digits. For example, "07" plus 5 gives 12, shown as
            // "12", and "03" plus 4 gives 7, shown as "07".
            int tmpTime = StringUtil.StrToInt(this.recordTimeMinute.Text) + date;
            if(tmpTime<10)
                return "0" + tmpTime;
            else
                return "" + tmpTime;
        }
    }
}
