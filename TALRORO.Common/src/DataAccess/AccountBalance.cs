/*
 * Holds the quota and balance figures for one account and exposes display strings for them. The
 * raw values are plain settable properties. The formatted properties compute their text on every
 * read: sizes through StringUtil.FormatSize and cash as dollars. APIGetAccountBalance fills five
 * of the values and leaves CustomerID and UsedMaxdownloadBytes unset.
 */
using TALRORO.Common.Util;

namespace TALRORO.Common.DataAccess
{
    public class AccountBalance
    {
        private long customerID;
        private long maxspace;
        private long maxdownloadBytes;
        private long usedMaxdownloadBytes;
        private double cashBalance;
        private long frileSpaceUsed;
        private long usedDownloadBtye;

        public long CustomerID
        {
            get { return this.customerID; }
            set { this.customerID = value; }
        }
        public long Maxspace
        {
            get { return this.maxspace; }
            set { this.maxspace = value; }
        }
        public long MaxdownloadBytes
        {
            get { return this.maxdownloadBytes; }
            set { this.maxdownloadBytes = value; }
        }
        public long UsedMaxdownloadBytes
        {
            get { return this.usedMaxdownloadBytes; }
            set { this.usedMaxdownloadBytes = value; }
        }
        public double CashBalance
        {
            get { return this.cashBalance; }
            set { this.cashBalance = value; }
        }
        public long FileSpaceUsed
        {
            get { return this.frileSpaceUsed; }
            set { this.frileSpaceUsed = value; }
        }
        public long UsedDownloadBtye
        {
            get { return this.usedDownloadBtye; }
            set { this.usedDownloadBtye = value; }
        }

        /// <summary>
        /// Recomputed on every read and never cached, so a changed Maxspace appears the next time
        /// this is read.
        /// </summary>
        public string FotmatedMaxspace
        {
            get
            {
                return StringUtil.FormatSize(this.Maxspace);
            }
        }
        public string FormatedFileSpaceUsed
        {
            get
            {
                return StringUtil.FormatSize(this.FileSpaceUsed);
            }
        }
        public string FormatedMaxdownloadBytes
        {
            get
            {
                return StringUtil.FormatSize(this.MaxdownloadBytes);
            }
        }
        public string FormatedUsedDownloadBtye
        {
            get
            {
                return StringUtil.FormatSize(this.UsedDownloadBtye);
            }
        }

        /// <summary>
        /// Always shows two decimals after a dollar sign: 12.5 gives "$12.50" and -3 gives
        /// "$-3.00".
        /// </summary>
        public string FormatedCashBalance
        {
            get
            {
                return "$" + this.CashBalance.ToString("F2");
            }
        }
    }
}
