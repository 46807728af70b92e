/*
 * Two plain holders of public fields: a start and end time pair, and a text time with content.
 */
using System;

namespace TALRORO.Common.WebRTC
{

    public class TimeLine
    {
        /// <summary>
        /// Starts at DateTime.MinValue, which equals default(DateTime).
        /// </summary>
        public DateTime startTime = DateTime.MinValue; //开始播放时间
        public DateTime endTime = DateTime.MinValue; //结束播放时间
        public TimeLine()
        {

        }
    }
    public class ThumbsList
    {
        public string time;//时间
        public string content;
        public ThumbsList()
        {

        }
    }

}
