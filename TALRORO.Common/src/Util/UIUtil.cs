/*
 * Static UI helpers for three jobs: choosing an icon URL for an item, finding a descendant control
 * of a given type, and deciding whether an item or a permission level allows an action.
 * GetIconUrlByObjItemAndSize joins a size-specific base URL from GetIconParentUrl with a relative
 * entry from an icon dictionary XML, looked up by category name and size attribute.
 * FindChildOfType walks the visual tree breadth-first. The two CheckPermission overloads share the
 * same thresholds on the numeric permission, and the ObjItem overload adds path and type checks.
 */
using System;
namespace TALRORO.Common.Util
{
    using TALRORO.Common.DataAccess;
    using TALRORO.Common.Util;
    using System.Windows;
    using System.Windows.Media;
    using System.Collections.Generic;


    public class UIUtil
    {
        /// <summary>
        /// The result is the base URL plus the XML value for the item's category and size. For
        /// example, a folder whose path ends in "Recycle Bin" at Thumbnail gives the ThIocnUrl base
        /// plus the RecycleBin Thumbnail value. Original already throws inside GetIconParentUrl. An
        /// ObjType other than 0 or 1 returns only the base URL.
        /// </summary>
        public static string GetIconUrlByObjItemAndSize(ObjItem ThisItem, ImageSize imagesize)
        {
            // ObjItem type = 0 is folder; 1 is file
            string IconUrl = GetIconParentUrl(imagesize);
            // A relative pack URI into the TALRORO.WindowsMobile assembly's resources; GetXMLUtil
            // is called on every call of this method.
            XMLUtil xml = XMLUtil.GetXMLUtil(new Uri("/TALRORO.WindowsMobile;component/Resource/IconDictionary.xml", UriKind.Relative));
            if (ThisItem.ObjType == 0)
            {
                // Folder tests run in the order written, and the first match wins: Recycle Bin by
                // path ending, then encrypted data by a match anywhere in the path, then
                // WellaNoData by path ending, and finally the plain folder icon.
                if (ThisItem.ObjPath.EndsWith("Recycle Bin"))
                {
                    // Within each category the size chooses the XML attribute, Thumbnail or
                    // Preview. The XML value is appended with no separator added, so entries must
                    // already fit onto the base URL.
                    if (imagesize == ImageSize.Thumbnail)
                    {
                        IconUrl += xml.GetValueByAttribute("RecycleBin", "Thumbnail");
                    }
                    else if (imagesize == ImageSize.Preview)
                    {
                        IconUrl += xml.GetValueByAttribute("RecycleBin", "Preview");
                    }
                    else if (imagesize == ImageSize.Original)
                    {
                        throw new Exception("can not support original size.");
                    }
                }
                else if (ThisItem.ObjPath.IndexOf(@"My Documents\My Encrypted Data") >= 0)
                {
                    // Because IndexOf matches anywhere in the path, the encrypted folder and
                    // everything below it get this icon. For example, "\My Documents\My Encrypted
                    // Data\x" matches, whereas the Recycle Bin test above matches only a path that
                    // ends with it.
                    if (imagesize == ImageSize.Thumbnail)
                    {
                        IconUrl += xml.GetValueByAttribute("Encrypt", "Thumbnail");
                    }
                    else if (imagesize == ImageSize.Preview)
                    {
                        IconUrl += xml.GetValueByAttribute("Encrypt", "Preview");
                    }
                    else if (imagesize == ImageSize.Original)
                    {
                        throw new Exception("can not support original size.");
                    }
                }
                else
                {
                    // Only a path ending exactly in WellaNoData uses the DHQdata entry; its
                    // subfolders fall through to the plain folder icon.
                    if (ThisItem.ObjPath.EndsWith("WellaNoData"))
                    {
                        if (imagesize == ImageSize.Thumbnail)
                        {
                            IconUrl += xml.GetValueByAttribute("DHQdata", "Thumbnail");
                        }
                        else if (imagesize == ImageSize.Preview)
                        {
                            IconUrl += xml.GetValueByAttribute("DHQdata", "Preview");
                        }
                        else if (imagesize == ImageSize.Original)
                        {
                            throw new Exception("can not support original size.");
                        }
                    }
                    else
                    {
                        if (imagesize == ImageSize.Thumbnail)
                        {
                            IconUrl += xml.GetValueByAttribute("Folder", "Thumbnail");
                        }
                        else if (imagesize == ImageSize.Preview)
                        {
                            IconUrl += xml.GetValueByAttribute("Folder", "Preview");
                        }
                        else if (imagesize == ImageSize.Original)
                        {
                            throw new Exception("can not support original size.");
                        }
                    }
                }
            }
            else if (ThisItem.ObjType == 1)
            {
                // File tests run in the order written, and the first true one picks the icon, so a
                // name that two checks accept gets the earlier one. For example,
                // IsMusicFormatForWindowsPhone is tried before IsMusicFormatUnSupport, and
                // IsVideoFormat before IsVidioFormatUnSupport. Only ObjName is examined.
                if (FileSystemUtil.IsTxtFormat(ThisItem.ObjName))
                {
                    if (imagesize == ImageSize.Thumbnail)
                    {
                        IconUrl += xml.GetValueByAttribute("Text", "Thumbnail");
                    }
                    else if (imagesize == ImageSize.Preview)
                    {
                        IconUrl += xml.GetValueByAttribute("Text", "Preview");
                    }
                    else if (imagesize == ImageSize.Original)
                    {
                        throw new Exception("can not support original size.");
                    }
                }
                else if (FileSystemUtil.IsHtmlFormat(ThisItem.ObjName))
                {
                    if (imagesize == ImageSize.Thumbnail)
                    {
                        IconUrl += xml.GetValueByAttribute("Html", "Thumbnail");
                    }
                    else if (imagesize == ImageSize.Preview)
                    {
                        IconUrl += xml.GetValueByAttribute("Html", "Preview");
                    }
                    else if (imagesize == ImageSize.Original)
                    {
                        throw new Exception("can not support original size.");
                    }
                }
                else if (FileSystemUtil.IsImageFormat(ThisItem.ObjName))
                {
                    // Names IsImageFormat accepts get the generic Image icon; the item's own
                    // picture is not used here.
                    if (imagesize == ImageSize.Thumbnail)
                    {
                        IconUrl += xml.GetValueByAttribute("Image", "Thumbnail");
                    }
                    else if (imagesize == ImageSize.Preview)
                    {
                        IconUrl += xml.GetValueByAttribute("Image", "Preview");
                    }
                    else if (imagesize == ImageSize.Original)
                    {
                        throw new Exception("can not support original size.");
                    }
                }
                else if (FileSystemUtil.IsMusicFormatForWindowsPhone(ThisItem.ObjName))
                {
                    // Names this check accepts get Music, while names only IsMusicFormatUnSupport
                    // accepts reach the UnSupportMusic branch further down.
                    if (imagesize == ImageSize.Thumbnail)
                    {
                        IconUrl += xml.GetValueByAttribute("Music", "Thumbnail");
                    }
                    else if (imagesize == ImageSize.Preview)
                    {
                        IconUrl += xml.GetValueByAttribute("Music", "Preview");
                    }
                    else if (imagesize == ImageSize.Original)
                    {
                        throw new Exception("can not support original size.");
                    }
                }
                else if (FileSystemUtil.IsVideoFormat(ThisItem.ObjName))
                {
                    if (imagesize == ImageSize.Thumbnail)
                    {
                        IconUrl += xml.GetValueByAttribute("Video", "Thumbnail");
                    }
                    else if (imagesize == ImageSize.Preview)
                    {
                        IconUrl += xml.GetValueByAttribute("Video", "Preview");
                    }
                    else if (imagesize == ImageSize.Original)
                    {
                        throw new Exception("can not support original size.");
                    }
                }
                else if (FileSystemUtil.IsPDFFormat(ThisItem.ObjName))
                {
                    if (imagesize == ImageSize.Thumbnail)
                    {
                        IconUrl += xml.GetValueByAttribute("PDF", "Thumbnail");
                    }
                    else if (imagesize == ImageSize.Preview)
                    {
                        IconUrl += xml.GetValueByAttribute("PDF", "Preview");
                    }
                    else if (imagesize == ImageSize.Original)
                    {
                        throw new Exception("can not support original size.");
                    }
                }
                else if (FileSystemUtil.IsWordFormat(ThisItem.ObjName))
                {
                    if (imagesize == ImageSize.Thumbnail)
                    {
                        IconUrl += xml.GetValueByAttribute("Word", "Thumbnail");
                    }
                    else if (imagesize == ImageSize.Preview)
                    {
                        IconUrl += xml.GetValueByAttribute("Word", "Preview");
                    }
                    else if (imagesize == ImageSize.Original)
                    {
                        throw new Exception("can not support original size.");
                    }
                }
                else if (FileSystemUtil.IsExcelFormat(ThisItem.ObjName))
                {
                    if (imagesize == ImageSize.Thumbnail)
                    {
                        IconUrl += xml.GetValueByAttribute("Excel", "Thumbnail");
                    }
                    else if (imagesize == ImageSize.Preview)
                    {
                        IconUrl += xml.GetValueByAttribute("Excel", "Preview");
                    }
                    else if (imagesize == ImageSize.Original)
                    {
                        throw new Exception("can not support original size.");
                    }
                }
                else if (FileSystemUtil.IsPowerPointFormat(ThisItem.ObjName))
                {
                    if (imagesize == ImageSize.Thumbnail)
                    {
                        IconUrl += xml.GetValueByAttribute("PowerPoint", "Thumbnail");
                    }
                    else if (imagesize == ImageSize.Preview)
                    {
                        IconUrl += xml.GetValueByAttribute("PowerPoint", "Preview");
                    }
                    else if (imagesize == ImageSize.Original)
                    {
                        throw new Exception("can not support original size.");
                    }
                }
                else if (FileSystemUtil.IsMusicFormatUnSupport(ThisItem.ObjName))
                {
                    // Reached only for names that none of the earlier checks accepted.
                    if (imagesize == ImageSize.Thumbnail)
                    {
                        IconUrl += xml.GetValueByAttribute("UnSupportMusic", "Thumbnail");
                    }
                    else if (imagesize == ImageSize.Preview)
                    {
                        IconUrl += xml.GetValueByAttribute("UnSupportMusic", "Preview");
                    }
                    else if (imagesize == ImageSize.Original)
                    {
                        throw new Exception("can not support original size.");
                    }
                }
                else if (FileSystemUtil.IsVidioFormatUnSupport(ThisItem.ObjName))
                {
                    if (imagesize == ImageSize.Thumbnail)
                    {
                        IconUrl += xml.GetValueByAttribute("UnSupportVideo", "Thumbnail");
                    }
                    else if (imagesize == ImageSize.Preview)
                    {
                        IconUrl += xml.GetValueByAttribute("UnSupportVideo", "Preview");
                    }
                    else if (imagesize == ImageSize.Original)
                    {
                        throw new Exception("can not support original size.");
                    }
                }
                else if (FileSystemUtil.IsEXEFormat(ThisItem.ObjName))
                {
                    if (imagesize == ImageSize.Thumbnail)
                    {
                        IconUrl += xml.GetValueByAttribute("EXE", "Thumbnail");
                    }
                    else if (imagesize == ImageSize.Preview)
                    {
                        IconUrl += xml.GetValueByAttribute("EXE", "Preview");
                    }
                    else if (imagesize == ImageSize.Original)
                    {
                        throw new Exception("can not support original size.");
                    }
                }
                else if (FileSystemUtil.IsRARFormat(ThisItem.ObjName))
                {
                    if (imagesize == ImageSize.Thumbnail)
                    {
                        IconUrl += xml.GetValueByAttribute("RAR", "Thumbnail");
                    }
                    else if (imagesize == ImageSize.Preview)
                    {
                        IconUrl += xml.GetValueByAttribute("RAR", "Preview");
                    }
                    else if (imagesize == ImageSize.Original)
                    {
                        throw new Exception("can not support original size.");
                    }
                }
                else if (FileSystemUtil.IsZIPFormat(ThisItem.ObjName))
                {
                    if (imagesize == ImageSize.Thumbnail)
                    {
                        IconUrl += xml.GetValueByAttribute("ZIP", "Thumbnail");
                    }
                    else if (imagesize == ImageSize.Preview)
                    {
                        IconUrl += xml.GetValueByAttribute("ZIP", "Preview");
                    }
                    else if (imagesize == ImageSize.Original)
                    {
                        throw new Exception("can not support original size.");
                    }
                }
                else if (FileSystemUtil.IsXAPFormat(ThisItem.ObjName))
                {
                    if (imagesize == ImageSize.Thumbnail)
                    {
                        IconUrl += xml.GetValueByAttribute("XAP", "Thumbnail");
                    }
                    else if (imagesize == ImageSize.Preview)
                    {
                        IconUrl += xml.GetValueByAttribute("XAP", "Preview");
                    }
                    else if (imagesize == ImageSize.Original)
                    {
                        throw new Exception("can not support original size.");
                    }
                }
                else
                {
                    // Any name no check accepts gets the UnknownFile entry.
                    if (imagesize == ImageSize.Thumbnail)
                    {
                        IconUrl += xml.GetValueByAttribute("UnknownFile", "Thumbnail");
                    }
                    else if (imagesize == ImageSize.Preview)
                    {
                        IconUrl += xml.GetValueByAttribute("UnknownFile", "Preview");
                    }
                    else if (imagesize == ImageSize.Original)
                    {
                        throw new Exception("can not support original size.");
                    }
                }
            }

            // For ObjType 0 or 1 this is the base URL plus exactly one XML entry.
            return IconUrl;
        }

        /// <summary>
        /// Chooses the base from DictUtil by size: ThIocnUrl for Thumbnail and PvIconUrl for
        /// Preview. Original throws, and any other value returns an empty string.
        /// </summary>
        private static string GetIconParentUrl(ImageSize imagesize)
        {
            string IconUrl = "";
            if (imagesize == ImageSize.Thumbnail)
            {
                IconUrl = Zenvivan.Common.Util.DictUtil.GetValue("ThIocnUrl");
            }
            else if (imagesize == ImageSize.Preview)
            {
                IconUrl = Zenvivan.Common.Util.DictUtil.GetValue("PvIconUrl");
            }
            else if (imagesize == ImageSize.Original)
            {
                throw new Exception("can not support original size.");
            }
            return IconUrl;
        }

        /// <summary>
        /// 查找指定控件下的所有子控件，并返回对应类型的控件
        /// </summary>
        /// <typeparam name="T">指定类型</typeparam>
        /// <param name="root">控件对象</param>
        /// <returns>控件</returns>
        public static T FindChildOfType<T>(DependencyObject root) where T : class
        {
            // Breadth-first search. The root itself is never tested, only its descendants, and
            // each level is searched before the next deeper one. Returns null when nothing matches
            // or when the root has no children.
            Queue<DependencyObject> queue = new Queue<DependencyObject>();
            queue.Enqueue(root);

            while (queue.Count > 0)
            {
                DependencyObject current = queue.Dequeue();
                // Children are scanned from the last index down, so among siblings the higher
                // index wins. For example, if children 0 and 1 are both T, child 1 is returned.
                for (int i = VisualTreeHelper.GetChildrenCount(current) - 1; 0 <= i; i--)
                {
                    var child = VisualTreeHelper.GetChild(current, i);
                    var typedChild = child as T;
                    if (typedChild != null)
                    {
                        return typedChild;
                    }
                    // Non-matching children are queued so that their own children are searched
                    // after the current level.
                    queue.Enqueue(child);
                }
            }
            return null;
        }

        /// <summary>
        /// 判断对象是否有对应权限
        /// </summary>
        /// <param name="obj">对象</param>
        /// <param name="action">行为控制</param>
        /// <returns>是否有权限</returns>
        public static bool CheckPermission(ObjItem obj, PermissionActions action)
        {
            // Edit needs permission 7 or 0, NewUpload needs at least 6, and Download needs at
            // least 3 and a file (ObjType 1). For example, 6 allows NewUpload but not Edit, and 0
            // allows Edit but neither NewUpload nor Download.
            if (action == PermissionActions.Edit)
            {
                if (obj.Permission == 7 || obj.Permission == 0)
                {
                    // IndexOf refuses the Recycle Bin, the encrypted data folder and anything
                    // below either of them, even when the permission value alone would allow the
                    // action.
                    if (obj.ObjPath.IndexOf(@"Recycle Bin") < 0 && obj.ObjPath.IndexOf(@"My Documents\My Encrypted Data") < 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else if (action == PermissionActions.NewUpload)
            {
                // A permission below 6 fails before the path is checked at all.
                if (obj.Permission < 6)
                {
                    return false;
                }
                else
                {
                    if (obj.ObjPath.IndexOf(@"Recycle Bin") < 0 && obj.ObjPath.IndexOf(@"My Documents\My Encrypted Data") < 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else if (action == PermissionActions.Download)
            {
                // Either condition alone refuses: a folder with permission 7 is refused, and so is
                // a file with permission 2.
                if (obj.Permission < 3 || obj.ObjType != 1)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else if (action == PermissionActions.HoldOn)
            {
                // HoldOn ignores the permission value and is refused only when ObjID and ObjSize
                // are both 0; for example, ObjID 0 with ObjSize 10 is allowed.
                if (obj.ObjID == 0 && obj.ObjSize == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                // Any action other than the four handled above is refused.
                return false;
            }
        }

        /// <summary>
        /// 判断对象是否有对应权限
        /// </summary>
        /// <param name="Permission">权限</param>
        /// <param name="action">行为</param>
        /// <returns>是否有权限</returns>
        public static bool CheckPermission(int Permission, PermissionActions action)
        {
            // Uses the same thresholds as the ObjItem overload, but neither the path exclusions
            // nor the file-only rule for Download apply. HoldOn and any other action return false.
            if (action == PermissionActions.Edit)
            {
                if (Permission == 7 || Permission == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (action == PermissionActions.NewUpload)
            {
                if (Permission < 6)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else if (action == PermissionActions.Download)
            {
                if (Permission < 3)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
