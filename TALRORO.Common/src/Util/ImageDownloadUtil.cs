/*
 * Supplies a thumbnail or preview image for an item from a per-customer cache in isolated storage.
 * It downloads through APIUtil when the cache is missing or older than the item. Cached files are
 * named with a "th_" or "pv_" prefix followed by the milliseconds since the reference time dt, so
 * each name records when its copy was made. A cache hit calls the action directly with an open
 * stream. A miss creates a new file and passes its stream to APIDownloadImg to fill.
 */
namespace TALRORO.Common.Util
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using System.IO.IsolatedStorage;
    using System.IO;
    using TALRORO.Common.DataAccess;
    using TALRORO.Common.API;

    public class ImageDownloadUtil
    {
        public void GetImageByType(TALRORO.Common.DataAccess.ObjItem ThisItem, ImageSize type, Action<TALRORO.Common.DataAccess.FuncResult<ObjItem>> action, APIUtil apiUtil)
        {
            ObjItem objFile = ThisItem;

            string fileExtension = FileSystemUtil.GetFileExtension(objFile.ObjName);
            // Requires WellaNoSystem.Instance.Customer, which APILogon sets on success.
            long customerid = WellaNoSystem.Instance.Customer.CustomerID;
            string storage = "";
            DateTime dt = new DateTime(1971, 1, 1);
            // The stamp for a new cache file. DateTime.Now is local time, matching ModifyTime,
            // which the detail requests convert with ToLocalTime.
            string suffix = ((long)(DateTime.Now - dt).TotalMilliseconds).ToString();
            // The two-backslash test must come before the one-backslash test, because such a path
            // also starts with a single backslash. Any other path gets an empty storage name.
            if (objFile.ObjPath.StartsWith(@"\\"))
            {
                storage = "ZaldeNixShare";
            }
            else if (objFile.ObjPath.StartsWith(@"\"))
            {
                storage = "MyStorage";
            }
            // For example, customer 42 and path "\a.jpg" give "42\MyStorage\a.jpg", a directory
            // that holds that item's cached images.
            string localfilepath = customerid + "\\" + storage + objFile.ObjPath;
            IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication();
            IsolatedStorageFileStream isoFileStream = null;
            try
            {
                if (isoFile.DirectoryExists(localfilepath))
                {
                    var files = isoFile.GetFileNames(localfilepath + "\\*.*");

                    // Only the first file with the matching prefix is used. For a size other than
                    // Thumbnail or Preview, the "size_error" prefix is searched.
                    var file = files.FirstOrDefault(p =>
                    {
                        if (type == ImageSize.Thumbnail)
                        {
                            return p.StartsWith("th_");
                        }
                        else if (type == ImageSize.Preview)
                        {
                            return p.StartsWith("pv_");
                        }
                        else
                        {
                            return p.StartsWith("size_error");
                        }
                    });

                    if (!string.IsNullOrEmpty(file))
                    {
                        // For example, "th_1000.jpg" is cut at the last '.' to give "th_1000", and
                        // dropping the first three characters leaves "1000".
                        string fileModifyTime = file.Remove(file.LastIndexOf(".")).Remove(0, 3);
                        // If the item was modified at 900 ms and the copy is stamped 1000, the
                        // copy is newer and is served. Otherwise the copy is deleted and fetched
                        // again below.
                        if ((objFile.ModifyTime - dt).TotalMilliseconds < long.Parse(fileModifyTime))
                        {
                            // This stream stays open after the method returns and belongs to
                            // whoever receives it in GotDataToServer.
                            isoFileStream = isoFile.OpenFile(localfilepath + "\\" + file, FileMode.Open, FileAccess.Read);

                            if (action != null)
                            {
                                // The "thisislocationcall" description marks a result served from
                                // the cache rather than downloaded.
                                action(new FuncResult<ObjItem>() { Result = true, Description = "thisislocationcall", ObjValue = ThisItem, GotDataToServer = isoFileStream });
                            }
                            else
                            {
                                throw new Exception("call back action is null");
                            }
                            return;
                        }
                        else
                        {
                            isoFile.DeleteFile(localfilepath + "\\" + file);
                        }
                    }
                }

                // need create storage;
                if (!isoFile.DirectoryExists(localfilepath))
                {
                    isoFile.CreateDirectory(localfilepath);
                }
                string prefix = type == ImageSize.Preview ? "\\pv_" : "\\th_";
                // CreateNew throws if the name already exists; the millisecond stamp gives each
                // call its own file name.
                isoFileStream = new IsolatedStorageFileStream(localfilepath + prefix + suffix + fileExtension, FileMode.CreateNew, FileAccess.ReadWrite, isoFile);
                if (type == ImageSize.Preview)
                {
                    apiUtil.APIDownloadImg(ThisItem, isoFileStream, "size=pv", null, action);
                }
                else if (type == ImageSize.Thumbnail)
                {
                    apiUtil.APIDownloadImg(ThisItem, isoFileStream, "size=th", null, action);
                }
                else if (type == ImageSize.Original)
                {
                    // Original size is rejected only after the new empty file has been closed and
                    // removed.
                    isoFileStream.Dispose();
                    isoFile.DeleteFile(localfilepath + prefix + suffix + fileExtension);
                    throw new Exception("This function can not support original size.");
                }
            }
            finally
            {
                // Only the store handle is disposed here; the file stream handed to the action or
                // to APIDownloadImg is left open.
                if (isoFile != null)
                    isoFile.Dispose();
            }
        }
    }
}
