/*
 * Represents one file or folder entry for data binding: it stores server metadata and supplies
 * display strings derived from it. Change notifications come only from the caption, description,
 * name, path and icon setters. The ObjName setter also signals both shortened-name properties,
 * because they are computed from the name. The other setters raise nothing, so a bound view picks
 * up new sizes, counts or times only when it reads them again.
 */
using System;
using System.ComponentModel;
using TALRORO.Common.Util;
using System.Windows.Media.Imaging;
using System.Windows;



namespace TALRORO.Common.DataAccess
{
    public class ObjItem : INotifyPropertyChanged
    {
        private string objCaption;

        public string ObjCaption
        {
            get { return objCaption; }
            set { objCaption = value; ; NotifyPropertyChange("ObjCaption"); }
        }

        private string objDescr;

        public string ObjDescr
        {
            get { return objDescr; }
            set { objDescr = value; NotifyPropertyChange("ObjDescr"); }
        }

        private long objID;

        public long ObjID
        {
            get { return objID; }
            set { objID = value; }
        }

        private string objName;

        public string ObjName
        {
            get { return objName; }
            // Raising the two shortened-name properties here is what refreshes views bound to
            // them, because those getters hold no state of their own.
            set { objName = value; NotifyPropertyChange("ObjName"); NotifyPropertyChange("FormatedShortNameForList"); NotifyPropertyChange("FormatedShortNameForDetail"); }
        }

        private string objPath;

        public string ObjPath
        {
            get { return objPath; }
            set { objPath = value; NotifyPropertyChange("ObjPath"); }
        }

        private int objType; // 0: Folder

        public int ObjType
        {
            get { return objType; }
            set { objType = value; }
        }

        private Int64 objSize;

        public long ObjSize
        {
            get { return this.objSize; }
            set { objSize = value; }
        }
        private int subFilesCount;

        public int SubFilesCount
        {
            get { return subFilesCount; }
            set { subFilesCount = value; }
        }
        private int subFolderCount;

        public int SubFolderCount
        {
            get { return subFolderCount; }
            set { subFolderCount = value; }
        }
        private DateTime modifyTime;

        public DateTime ModifyTime
        {
            get { return modifyTime; }
            set { modifyTime = value; }
        }
        private DateTime createTime;

        public DateTime CreateTime
        {
            get { return createTime; }
            set { createTime = value; }
        }
        private long customerID;

        public long CustomerID
        {
            get { return customerID; }
            set { customerID = value; }
        }
        private int permission;

        public int Permission
        {
            get { return permission; }
            set { permission = value; }
        }
        private long parentID;

        public long ParentID
        {
            get { return parentID; }
            set { parentID = value; }
        }

        private long photoWidth;

        public long PhotoWidth
        {
            get { return photoWidth; }
            set { photoWidth = value; }
        }

        private long photoHeight;

        public long PhotoHeight
        {
            get { return photoHeight; }
            set { photoHeight = value; }
        }

        private string md5Code;

        public string Md5Code
        {
            get { return this.md5Code; }
            set { this.md5Code = value; }
        }

        private long shareID;

        public long ShareID
        {
            get { return this.shareID; }
            set { this.shareID = value; }
        }

        private long creatorID;

        public long CreatorID
        {
            get { return this.creatorID; }
            set { this.creatorID = value; }
        }


        public string FormatedSize
        {
            get
            {
                // A zero size shows a single space rather than a formatted zero.
                if (this.objSize == 0)
                {
                    return " ";
                }
                return StringUtil.FormatSize(this.objSize);
            }
        }

        public string FolderAndFilesCount
        {
            get
            {
                // Folders show the file count first, then the folder count: 3 files and 2
                // subfolders give "3/2". Any other type shows a single space.
                if (this.ObjType == 0)
                {
                    return string.Format("{0}/{1}", this.SubFilesCount, this.SubFolderCount);
                }
                return " ";
            }
        }

        public string FormatedCreatedTime
        {
            get
            {
                // The parameterless DateTime.ToString() uses the current culture's format, so the
                // text varies with the device's locale.
                return this.CreateTime.ToString();
            }
        }
        public string FormatedModifyTime
        {
            get
            {
                return this.ModifyTime.ToString();
            }
        }
        public string FormatedShortNameForList
        {
            get
            {
                // StringUtil.GetShortString shortens the name using a limit of 18 for lists,
                // compared with 26 for the detail view.
                return StringUtil.GetShortString(objName, 18);
            }
        }

        public string FormatedShortNameForDetail
        {
            get { return StringUtil.GetShortString(objName, 26); }
        }
        private BitmapImage objIcon;

        public BitmapImage ObjIcon
        {
            get
            {
                // When no icon is set, each read returns a new empty BitmapImage. Nothing is
                // stored, so repeated reads return different instances.
                if (objIcon == null) return new BitmapImage();
                return objIcon;
            }
            set
            {
                this.objIcon = value;
                NotifyPropertyChange("ObjIcon");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChange(string propertyName)
        {
            // Subscribers are checked first, because invoking a null event delegate would throw.
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
