/*
 * Holds one drive mapping entry (letter, name, URL, cloud path, type, customer ID, user type) as a
 * bindable object whose setters raise PropertyChanged. The enabled and connected flags feed three
 * derived status properties. Changing either flag re-announces all three, so a bound view
 * refreshes them together. The string DriveType is derived from driveType and is announced
 * whenever driveType is set.
 */
using System;
using System.ComponentModel;

namespace TALRORO.Common.WebDAV
{
    public class DirInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Kinds of mapping; MappedDrives stores these by name and falls back to Subst when the
        /// stored text does not parse.
        /// </summary>
        public enum DirType
        {
            WebDAV,
            Subst,
            Local,
            Preconfig
        }

        #region Data Members

        private String _driveLetter;
        public String driveLetter
        {
            get { return _driveLetter; }
            set { _driveLetter = value; NotifyPropertyChange("driveLetter"); }
        }

        private String _driveName;
        public String driveName
        {
            get { return _driveName; }
            set { _driveName = value; NotifyPropertyChange("driveName"); }
        }

        private String _driveURL;
        public String driveURL
        {
            get { return _driveURL; }
            set { _driveURL = value; NotifyPropertyChange("driveURL"); }
        }

        private DirType _driveType;

        public DirType driveType
        {
            get { return _driveType; }
            // Both names are raised because the read-only string DriveType below is computed from
            // this field and has no setter of its own.
            set
            {
                _driveType = value;
                NotifyPropertyChange("driveType");
                NotifyPropertyChange("DriveType");
            }
        }

        public String DriveType
        {
            get
            {
                // Only WebDAV gets its own label; Subst, Local and Preconfig all show the same
                // quoted Local text.
                return _driveType == DirType.WebDAV ? "WebDAV" : "\"Local\"";
            }
        }

        private String _customerID;
        public String customerID
        {
            get { return _customerID; }
            set { _customerID = value; NotifyPropertyChange("customerID"); }
        }

        private String _cloudPath;
        public String cloudPath
        {
            get { return _cloudPath; }
            set { _cloudPath = value; NotifyPropertyChange("cloudPath"); }
        }

        private bool _isChecked;
        public bool isChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; NotifyPropertyChange("isChecked"); }
        }

        private bool _isEnabled;
        public bool isEnabled
        {
            get => _isEnabled;
            set
            {
                // Notifications, including the three status ones, fire only on a real change, so
                // assigning the same value is silent, unlike the plain setters above.
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    NotifyPropertyChange("isEnabled");
                    NotifyStatusChanged();
                }
            }
        }

        private bool _isConnected;
        public bool isConnected
        {
            get => _isConnected;
            set
            {
                if (_isConnected != value)
                {
                    _isConnected = value;
                    NotifyPropertyChange("isConnected");
                    NotifyStatusChanged();
                }
            }
        }


        // Computed properties (UI Refresh)
        public bool IsConnectedStatus => _isEnabled && _isConnected;
        /// <summary>
        /// Exactly one of the three status flags is true at a time, and disabled always reads as
        /// disconnected whatever isConnected holds, e.g. (false, true) gives only
        /// IsDisconnectedStatus.
        /// </summary>
        public bool IsConnectingStatus => _isEnabled && !_isConnected;
        public bool IsDisconnectedStatus => !_isEnabled;

        /// <summary>
        /// Sets enabled before connected, and each can raise its own status round, so going from
        /// (false,false) to (true,true) first reports connecting, then connected.
        /// </summary>
        public void SetConnectionState(bool isEnabled, bool isConnected)
        {
            this.isEnabled = isEnabled;
            this.isConnected = isConnected;
        }

        // Notify UI that the 3 status booleans have changed
        private void NotifyStatusChanged()
        {
            NotifyPropertyChange(nameof(IsConnectedStatus));
            NotifyPropertyChange(nameof(IsConnectingStatus));
            NotifyPropertyChange(nameof(IsDisconnectedStatus));
        }

        private DriveMappingSettingUser _userType;
        public DriveMappingSettingUser userType
        {
            get { return _userType; }
            set { _userType = value; NotifyPropertyChange("userType"); }
        }

        #endregion Data Members

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raising is skipped when nothing has subscribed.
        /// </summary>
        private void NotifyPropertyChange(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion Events
    }
}
