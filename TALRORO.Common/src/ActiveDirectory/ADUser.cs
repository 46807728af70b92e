/*
 * Keeps one directory user account as a bindable object: every field-backed setter goes through
 * BindableBase.SetProperty, and the string constants supply the notification names. Two icon
 * properties are computed rather than stored: UserIcon depends on IsTALROROUser and IconPath, and
 * AuthIcon depends on IsAuthByAD and AuthIconPath. Each of those four setters therefore also
 * raises a notification under the computed property's name, so bound views re-read the icon.
 * IsSelected drives Color, switching it between two integer values. A table of static integer bit
 * values for account-control flags closes the class.
 */
using System;
using System.Windows.Media.Imaging;
using TALRORO.WindowsPhoneDataEntities.MOD;
using TALRORO.Common.Util;

namespace TALRORO.Common.ActiveDirectory
{
    public class ADUser:BindableBase
    {
        #region user account properties name in active directory

        /// <summary>
        /// Each value is the name raised in change notifications and matches its property's name;
        /// renaming a property without updating the string here leaves bindings on the new name
        /// unrefreshed.
        /// </summary>
        private const string strUserName = "UserName";
        private const string strFirstName = "FirstName";
        private const string strLastName = "LastName";
        private const string strEmail = "Email";
        private const string strDescription = "Description";
        private const string strGUID = "GUID";
        private const string strAccountDisabled = "AccountDisabled";
        private const string strPasswordExpired = "PasswordExpired";
        private const string strLoginCount = "LoginCount";
        private const string strCreated = "Created";
        private const string strModified = "Modified";
        private const string strIsTALROROUser = "IsTALROROUser";
        private const string strCustomerID = "CustomerID";
        private const string strUserIcon = "UserIcon";
        private const string strAuthIcon = "AuthIcon";

        #endregion

        #region user account related values

        private string username;
        private string firstName;
        private string lastName;
        private string email;
        private string description;
        private string guid;
        private bool accountDisabled;
        private bool passwordExpired;
        private int loginCount;
        private DateTime created;
        private DateTime modified;
        private long customerID;
        private bool isSelected;
        private bool isTALROROUser;
        private string iconPath;
        private bool isAuthByAD;
        private string authIconPath;
        /// <summary>
        /// Starts at the same value IsSelected writes on deselect, so a never-selected user and a
        /// deselected one report the same Color.
        /// </summary>
        private int color = 16777215;

        #endregion

        #region properties related to user account in active directory

        public string UserName
        {
            get { return username; }
            set { SetProperty(ref username, value, strUserName); }
        }
        public string FirstName
        {
            get { return firstName; }
            set { SetProperty(ref firstName, value, strFirstName); }
        }
        public string LastName
        {
            get { return lastName; }
            set { SetProperty(ref lastName, value, strLastName); }
        }
        public string Email
        {
            get { return email; }
            set { SetProperty(ref email, value, strEmail); }
        }
        public string Description
        {
            get { return description; }
            set { SetProperty(ref description, value, strDescription); }
        }
        public string GUID
        {
            get { return guid; }
            set { SetProperty(ref guid, value, strGUID); }
        }
        public bool AccountDisabled
        {
            get { return accountDisabled; }
            set { SetProperty(ref accountDisabled, value, strAccountDisabled); }
        }
        public bool PasswordExpired
        {
            get { return passwordExpired; }
            set { SetProperty(ref passwordExpired, value, strPasswordExpired); }
        }
        public int LoginCount
        {
            get { return loginCount; }
            set { SetProperty(ref loginCount, value, strLoginCount); }
        }
        public DateTime Created
        {
            get { return created; }
            set { SetProperty(ref created, value, strCreated); }
        }
        public DateTime Modified
        {
            get { return modified; }
            set { SetProperty(ref modified, value, strModified); }
        }
        public long CustomerID
        {
            get { return customerID; }
            set { SetProperty(ref customerID, value, strCustomerID); }
        }
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Color is reassigned on every set, changed or not, so it always matches the
                // current selection: true gives 3381757, false restores 16777215.
                SetProperty(ref isSelected, value);
                if (isSelected)
                {
                    Color = 3381757;
                }
                else
                {
                    Color = 16777215;
                }
            }
        }
        public int Color
        {
            get { return color; }
            set { SetProperty(ref color, value); }
        }
        public bool IsTALROROUser 
        {
            get { return isTALROROUser; }
            set
            {
                // UserIcon is computed from this flag, so its notification is raised too, but only
                // when SetProperty reports that the value actually changed.
                if (SetProperty(ref isTALROROUser, value, strIsTALROROUser))
                {
                    NotifyPropertyChange(strUserIcon);
                }
            }
        }

        /// <summary>
        /// 设置IconPath
        /// image build action type应是resource
        /// </summary>
        public string IconPath
        {
            set
            {
                // Same rule as IsTALROROUser: a real change to the path is announced under
                // UserIcon. There is no getter, so the path can only be written.
                if (SetProperty(ref iconPath, value))
                {
                    NotifyPropertyChange(strUserIcon);
                }
            }
        }
        public BitmapImage UserIcon
        {
            get
            {
                // A fresh image is built on each read and nothing is cached. If the TALRORO user
                // flag is false or the path is null or empty, the empty image is returned; for
                // example, IsTALROROUser false with a path set still yields the empty image.
                BitmapImage userIcon = new BitmapImage();
                if (isTALROROUser && !string.IsNullOrEmpty(iconPath))
                {
                    try
                    {
                        // The path must be relative: an absolute URI string makes the Uri
                        // constructor throw under UriKind.Relative, and the catch logs it and
                        // returns the empty image.
                        userIcon = new BitmapImage(new Uri(iconPath, UriKind.Relative));
                    }
                    catch (Exception e)
                    {
                        LogUtil.LogError(e);
                    }
                }
                return userIcon;
            }
        }
        public bool IsAuthByAD
        {
            get { return isAuthByAD; }
            set
            {
                // AuthIcon depends on this flag, so it is renotified only when SetProperty reports
                // a change.
                if (SetProperty(ref isAuthByAD, value))
                {
                    NotifyPropertyChange(strAuthIcon);
                }
            }
        }

        /// <summary>
        /// 设置AuthIconPath
        /// image build action type应是resource
        /// </summary>
        public string AuthIconPath
        {
            set
            {
                // Assigned without SetProperty, so the AuthIcon notification fires on every set,
                // even when the same path is written again, and no notification carries the name
                // AuthIconPath.
                authIconPath = value;
                NotifyPropertyChange(strAuthIcon);
            }
        }
        public BitmapImage AuthIcon
        {
            get
            {
                // Mirrors UserIcon: a new empty image unless IsAuthByAD is true and a path is set,
                // and any load error is logged and leaves the image empty.
                BitmapImage userIcon = new BitmapImage();
                if (IsAuthByAD && !string.IsNullOrEmpty(authIconPath))
                {
                    try { userIcon = new BitmapImage(new Uri(authIconPath, UriKind.Relative)); }
                    catch (Exception e)
                    {
                        LogUtil.LogError(e);
                    }
                }
                return userIcon;
            }
        }

        #endregion

        #region Constants for user account contorl infomation

        // SAM接口的ADS_USER_FLAG_ENUM枚举类型定义
        public static Int32 SCRIPT = 1;
        /// <summary>
        /// Every value is a distinct power of two, so flags combine with | and are tested with
        /// &amp;: NORMAL_ACCOUNT | ACCOUNTDISABLE is 514, and 514 &amp; ACCOUNTDISABLE is 2, which
        /// is nonzero, meaning the disable bit is set.
        /// </summary>
        public static Int32 ACCOUNTDISABLE = 2;
        public static Int32 HOMEDIR_REQUIRED = 8;
        public static Int32 LOCKOUT = 16;
        public static Int32 PASSWD_NOTREQD = 32;
        public static Int32 PASSWD_CANT_CHANGE = 64;
        public static Int32 ENCRYPTED_TEXT_PWD_ALLOWED = 128;
        public static Int32 TEMP_DUPLICATE_ACCOUNT = 256;
        public static Int32 NORMAL_ACCOUNT = 512;
        public static Int32 INTERDOMAIN_TRUST_ACCOUNT = 2048;
        public static Int32 WORKSTATION_TRUST_ACCOUNT = 4096;
        public static Int32 SERVER_TRUST_ACCOUNT = 8192;
        public static Int32 DONT_EXPIRE_PASSWORD = 65536;
        public static Int32 MNS_LOGON_ACCOUNT = 131072;
        public static Int32 SMARTCARD_REQUIRED = 262144;
        public static Int32 TRUSTED_FOR_DELEGATION = 524288;
        public static Int32 NOT_DELEGATED = 1048576;
        public static Int32 USE_DES_KEY_ONLY = 2097152;
        public static Int32 DONT_REQ_PREAUTH = 4194304;
        public static Int32 PASSWORD_EXPIRED = 8388608;
        public static Int32 TRUSTED_TO_AUTH_FOR_DELEGATION = 16777216; 
        #endregion
    }
}
