/*
 * Plain data holder for transfer progress: a total, an amount done and the current object's name,
 * handed to progress callbacks such as the one APIDownloadFile passes on.
 */
namespace TALRORO.Common.DataAccess
{
    public class ProgressInfo
    {
        private long totalSize;

        public long TotalSize
        {
            get { return totalSize; }
            set { totalSize = value; }
        }
        private long doneSize;

        public long DoneSize
        {
            get { return doneSize; }
            set { doneSize = value; }
        }

        private string currObjName;

        public string CurrObjName
        {
            get { return currObjName; }
            set { currObjName = value; }
        }

        public string DoneSizeToString { get { return DoneSize.ToString(); } }
        public string TotalSizeToString { get { return TotalSize.ToString(); } }
    
    }
}
