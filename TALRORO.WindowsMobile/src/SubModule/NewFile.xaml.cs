/*
 * Lets the user type a plain-text document, saves it to a cache file in isolated storage and
 * uploads it to the path shown in TextPath. The caller sets FileNames, the destination through
 * SetPathToTextBlock and an optional Action for status messages, then calls CreatNewItem. A name
 * clash is confirmed either before upload, against FileNames, or afterwards when the server
 * result's ObjValue is 8, in which case the same stream is rewound and resent. The cache stream
 * stays open across such a retry and is closed on each final outcome.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TALRORO.Common.DataAccess;
using TALRORO.WindowsMobileLibrary;
using System.Collections.Generic;
using System.Linq;
using TALRORO.WindowsMobileLibrary.Interface;
using TALRORO.WindowsMobile.Resource;
using System.IO;
using System.IO.IsolatedStorage;
using TALRORO.Common.Util;
namespace TALRORO.WindowsMobile.SubModule
{
    public partial class NewFile : ControlBase, INewItem
    {
        public Action<string> Action
        {
            // Write-only from outside; the getter is private.
            private get { return action; }
            set { action = value; }
        }

        /// <summary>
        /// Existing names in the destination; it must be set before CreatNewItem, since CheckInfo
        /// reads it.
        /// </summary>
        public List<string> FileNames
        {
            private get;
            set;
        }

        private UploadFileInfo upFile = new UploadFileInfo();
        private IsolatedStorageFileStream txtStream;
        /// <summary>
        /// Overwrite choice sent with the upload; set by the duplicate prompts.
        /// </summary>
        private bool isOverwrite;
        private Action<string> action;
        public NewFile()
        {
            InitializeComponent();
            NewTextFilePlace.DataContext = upFile;
        }
        /// <summary>
        /// Checks run in order: empty name, empty content, invalid name, then duplicate, and the
        /// first failure shows its message and stops.
        /// </summary>
        bool CheckInfo()
        {
            if (NewFileName.Text == "")
            {
                MessageBox.Show(AppResource.NullForFileName);
                return false;
            }
            if (txtContent.Text == "")
            {
                MessageBox.Show(AppResource.NullForTextDocument);
                return false;
            }
            if (!FileSystemUtil.IsAvailableName(NewFileName.Text))
            {
                MessageBox.Show(AppResource.InvalidNewName);
                return false;
            }
            // The typed name is lowercased before the lookup, so "Notes" is checked as
            // "notes.txt"; a match relies on FileNames holding lowercase entries.
            var name = NewFileName.Text.ToLower() + ".txt";
            if (FileNames.Contains(name))
            {
                // On a duplicate the result is the user's choice, which also becomes the overwrite
                // flag sent with the upload.
                isOverwrite = MessageBoxResult.OK == MessageBox.Show(string.Format(AppResource.SameFileNameText, name), AppResource.SameFileNameTitle, MessageBoxButton.OKCancel);
                return isOverwrite;
            }
            else
            {
                return true;
            }
        }

        public void CreatNewItem()
        {
            if (CheckInfo())
            {
                // The cache file must be written and rewound before the upload reads it.
                UploadTextDoc();
                ControlBase info = new ProgressBarUpDownLoad();

                PopBarOpen(info);
                apiUtil.APIUpload(this.TextPath.Text, upFile, GetProGressInfo, UploadComplete, isOverwrite);
            }
        }
        public void GetProGressInfo(ProgressInfo bar)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                (pop.Child as ProgressBarUpDownLoad).SetProgressInfo(bar);
            });
        }

        public void UploadComplete(FuncResult<long> frt)
        {
            if (frt != null)
            {
                if (frt.Result != true)
                {
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        this.PopBarClose();
                        // A status of 1 forwards the server's description to the caller's Action.
                        if (frt.status == 1)
                            if (action != null)
                                action.Invoke(frt.Description);
                        // For this value the user is asked whether to overwrite, and confirming
                        // resends the same upload info with the overwrite flag set.
                        if (frt.ObjValue == 8)
                        {
                            isOverwrite = MessageBoxResult.OK == MessageBox.Show(string.Format(AppResource.SameFileNameText, upFile.FileName), AppResource.SameFileNameTitle, MessageBoxButton.OKCancel);
                            if (isOverwrite)
                            {
                                txtStream.Seek(0, SeekOrigin.Begin); // the first try read it to the end
                                apiUtil.APIUpload(this.TextPath.Text, upFile, GetProGressInfo, UploadComplete, isOverwrite);
                            }
                            else
                            {
                                txtStream.Close();
                            }
                        }
                        else
                        {
                            MessageBox.Show(frt.Description);
                            txtStream.Close();
                        }

                    });
                }
                else
                {
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        this.PopBarClose();
                        // The caller is told the upload finished.
                        if (action != null)
                            action.Invoke(AppResource.UploadCompleteText);
                        txtStream.Close();

                    });
                }
            }

        }

        private void UploadTextDoc()
        {
            // The server name keeps the user's casing, while the duplicate check in CheckInfo
            // lowercased it.
            upFile.FileName = NewFileName.Text + ".txt";
            upFile.CreateTime = DateTime.Now;
            upFile.ModifyTime = DateTime.Now;
            using (IsolatedStorageFile iFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!iFile.DirectoryExists("txtCache"))
                    iFile.CreateDirectory("txtCache");
                // The fixed cache file is recreated for each upload so no earlier text remains.
                if (iFile.FileExists("txtCache\\textCache.txt"))
                    iFile.DeleteFile("txtCache\\textCache.txt");
                txtStream = iFile.CreateFile("txtCache\\textCache.txt");
                // The writer is only flushed, not disposed, because disposing it would also close
                // txtStream, which the upload still reads.
                StreamWriter write = new StreamWriter(txtStream);
                write.Write(txtContent.Text);
                write.Flush();
                // Rewinding puts the read position at the start, where the upload begins reading.
                txtStream.Seek(0, SeekOrigin.Begin);
                upFile.FileStreamReader = txtStream;

            }
        }

        /// <summary>
        /// TextPath's text is the upload destination read by CreatNewItem and by the overwrite
        /// retry.
        /// </summary>
        public void SetPathToTextBlock(string path)
        {
            TextPath.Text = path;
        }
    }
}
