/*
 * Carries the details of one file to upload: its name and path, an open stream, an offset and
 * size, three timestamps, a caption, a description and one further string. It only stores values
 * and never opens, reads or closes anything. APIUtil's path-based upload overload fills only
 * FilePath, which leaves the strings and the stream null, the numbers 0 and the timestamps at
 * DateTime.MinValue.
 */
using System;
using System.IO;

namespace TALRORO.Common.DataAccess
{
    public class UploadFileInfo
    {
        private string fileName;
        private string filePath;
        /// <summary>
        /// Holds a reference to a stream created elsewhere. The class does not implement
        /// IDisposable, so whoever sets the stream also has to close it.
        /// </summary>
        private Stream fileStreamReader;
        /// <summary>
        /// Offset and filesize both default to 0 and are not checked against each other in this
        /// class.
        /// </summary>
        private long offset;
        private long filesize;
        private DateTime createTime;
        private DateTime modifyTime;
        /// <summary>
        /// Kept separately from modifyTime; the two are independent fields and this class never
        /// copies one into the other.
        /// </summary>
        private DateTime previousModifyTime;
        private string fileCaption;
        private string fileDescription;
        private string magicCode;

        public string FileName
        {
            get
            {
                return this.fileName;
            }
            set
            {
                this.fileName = value;
            }
        }
        public string FilePath
        {
            get
            {
                return this.filePath;
            }
            set
            {
                this.filePath = value;
            }
        }
        public Stream FileStreamReader
        {
            get
            {
                return this.fileStreamReader;
            }
            set
            {
                this.fileStreamReader = value;
            }
        }
        public long Offset
        {
            get
            {
                return this.offset;
            }
            set
            {
                this.offset = value;
            }
        }
        public long Filesize
        {
            get
            {
                return this.filesize;
            }
            set
            {
                this.filesize = value;
            }
        }
        public DateTime CreateTime
        {
            get
            {
                return this.createTime;
            }
            set
            {
                this.createTime = value;
            }
        }
        public DateTime ModifyTime
        {
            get
            {
                return this.modifyTime;
            }
            set
            {
                this.modifyTime = value;
            }
        }
        public DateTime PreviousModifyTime
        {
            get
            {
                return this.previousModifyTime;
            }
            set
            {
                this.previousModifyTime = value;
            }
        }
        public string FileCaption
        {
            get
            {
                return this.fileCaption;
            }
            set
            {
                this.fileCaption = value;
            }
        }
        public string FileDescription
        {
            get
            {
                return this.fileDescription;
            }
            set
            {
                this.fileDescription = value;
            }
        }
        public string MagicCode
        {
            get
            {
                return this.magicCode;
            }
            set
            {
                this.magicCode = value;
            }
        }
    }
}
