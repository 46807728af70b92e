/*
 * Saves the current customer's DirInfo drive mappings to an XML file under the WebDAV cache root
 * and loads them back. ReadXML and WriteXML both start with XMLDataPath, which builds the
 * per-customer file path. WriteXML overwrites the file with a Drives root holding one Drive
 * element per named entry. ReadXML walks those same elements and fills gaps with defaults instead
 * of failing. Failures on either side are logged and become an empty list or a false return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using TALRORO.Common.Util;

namespace TALRORO.Common.WebDAV
{
    public class MappedDrives
    {
        public static string FilenameForDriveTesting = "internal-drive-test-file-2021-wellano-dmt$#@$@$2@.talroro";

        /// <summary>
        /// The customer ID is prefixed directly with no separator, so customer 42 maps to
        /// Data/42DriveRecord.xml; calling this also creates the Data directory if it is missing.
        /// </summary>
        public static string XMLDataPath()
        {
            String customerID = WellaNoSystem.Instance.Customer.CustomerID.ToString();
            String spDataPath_CustomerID_DriveRecord = Path.Combine(WebDAVCacheDir.GetCacheRootPath(), "Data");
            if (!Directory.Exists(spDataPath_CustomerID_DriveRecord))
                Directory.CreateDirectory(spDataPath_CustomerID_DriveRecord);
            spDataPath_CustomerID_DriveRecord = Path.Combine(spDataPath_CustomerID_DriveRecord, customerID + "DriveRecord.xml");

            return spDataPath_CustomerID_DriveRecord;

        }

        public static List<DirInfo> ReadXML()
        {
            var driveList = new List<DirInfo>();
            string spDataPath_CustomerID_DriveRecord = XMLDataPath();

            // A missing file yields an empty list, as does a file that fails to load, so callers
            // cannot tell these apart from a file with no drives.
            if (!File.Exists(spDataPath_CustomerID_DriveRecord))
            {
                
                LogUtil.LogError("ReadXML(), config file does not exist; config file path=" + spDataPath_CustomerID_DriveRecord);
                return driveList;
            }

            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(spDataPath_CustomerID_DriveRecord);
            }
            catch (Exception e)
            {
                LogUtil.LogError(e.Message + " " + e.StackTrace + ",  config file path=" + spDataPath_CustomerID_DriveRecord);
                return new List<DirInfo>();
            }
            XmlNodeList drives = doc.SelectNodes("/Drives/Drive");
            foreach (XmlNode drive in drives)
            {
                // Absent child elements become empty strings rather than null, so every string
                // property of a loaded entry is non-null.
                var driveLetter = drive.SelectSingleNode("DriveLetter")?.InnerText;
                var driveName = drive.SelectSingleNode("DriveName")?.InnerText;
                var cloudPath = drive.SelectSingleNode("CloudPath")?.InnerText;
                var driveURL = drive.SelectSingleNode("DriveURL")?.InnerText;
                var driveType = drive.SelectSingleNode("DriveType")?.InnerText;

                DirInfo item = new DirInfo();

                item.driveLetter = driveLetter == null ? "" : driveLetter;
                item.driveName = driveName == null ? "" : driveName;
                item.cloudPath = cloudPath == null ? "" : cloudPath;
                item.driveURL = driveURL == null ? "" : driveURL;
                // Missing or unrecognised type text falls back to Subst, while the names WriteXML
                // writes via ToString parse back to the same value.
                item.driveType = Enum.TryParse(driveType, out DirInfo.DirType dirType) ? dirType : DirInfo.DirType.Subst;
                // The customer ID is not stored in the file; it is taken from the current
                // customer, the same one whose file name was built.
                item.customerID = WellaNoSystem.Instance.Customer.CustomerID.ToString();

                driveList.Add(item);
            }

            return driveList;
        }

        public static bool WriteXML(List<DirInfo> driveList)
        {
            try
            {
                var filePath = XMLDataPath();
                XmlTextWriter textWritter = new XmlTextWriter(filePath, Encoding.UTF8);

                textWritter.WriteStartDocument();
                textWritter.WriteStartElement("Drives");

                foreach (var drive in driveList)
                {
                    // Entries with a null or empty name are dropped. The enabled, connected,
                    // customer and user fields are never written, so they come back as defaults
                    // after a reload.
                    if (!string.IsNullOrEmpty(drive.driveName))
                    {
                        textWritter.WriteStartElement("Drive");
                        textWritter.WriteElementString("DriveLetter", drive.driveLetter);
                        textWritter.WriteElementString("DriveName", drive.driveName);
                        textWritter.WriteElementString("CloudPath", drive.cloudPath);
                        textWritter.WriteElementString("DriveURL", drive.driveURL);
                        textWritter.WriteElementString("DriveType", drive.driveType.ToString());
                        textWritter.WriteEndElement();
                    }
                }

                textWritter.Flush();
                textWritter.Close();

                // Update privileges
                SetPriviligeForXML(filePath);
            }
            catch (Exception e)
            {
                LogUtil.LogError(e.Message + " --- " + e.StackTrace); return false;
            }

            return true;
        }

        private static void SetPriviligeForXML(string xmlPath)
        {
            
        }




    }
}
