namespace TALRORO.WindowsMobile.Resource
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]

    public class AppResource
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]

        internal AppResource()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((object.ReferenceEquals(resourceMan, null)))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TALRORO.WindowsMobile.Resource.AppResource", typeof(AppResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]

        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string aboutTitle
        {
            get
            {
                return ResourceManager.GetString("aboutTitle", resourceCulture);
            }
        }

        public static string AppTitle
        {
            get
            {
                return ResourceManager.GetString("AppTitle", resourceCulture);
            }
        }

        public static string AsksuretoForgetMe
        {
            get
            {
                return ResourceManager.GetString("AsksuretoForgetMe", resourceCulture);
            }
        }

        public static string AsksuretoLogOff
        {
            get
            {
                return ResourceManager.GetString("AsksuretoLogOff", resourceCulture);
            }
        }

        public static string BtnDelete
        {
            get
            {
                return ResourceManager.GetString("BtnDelete", resourceCulture);
            }
        }

        public static string btnDropBox
        {
            get
            {
                return ResourceManager.GetString("btnDropBox", resourceCulture);
            }
        }

        public static string BtnLogon
        {
            get
            {
                return ResourceManager.GetString("BtnLogon", resourceCulture);
            }
        }

        public static string btnSignup
        {
            get
            {
                return ResourceManager.GetString("btnSignup", resourceCulture);
            }
        }

        public static string BtnSubmit
        {
            get
            {
                return ResourceManager.GetString("BtnSubmit", resourceCulture);
            }
        }

        public static string CaptionText
        {
            get
            {
                return ResourceManager.GetString("CaptionText", resourceCulture);
            }
        }

        public static string CashBalanceText
        {
            get
            {
                return ResourceManager.GetString("CashBalanceText", resourceCulture);
            }
        }

        public static string ContentText
        {
            get
            {
                return ResourceManager.GetString("ContentText", resourceCulture);
            }
        }

        public static string CopyrightTxt
        {
            get
            {
                return ResourceManager.GetString("CopyrightTxt", resourceCulture);
            }
        }

        public static string CreateTime
        {
            get
            {
                return ResourceManager.GetString("CreateTime", resourceCulture);
            }
        }

        public static string CreatRecycleBinFolder
        {
            get
            {
                return ResourceManager.GetString("CreatRecycleBinFolder", resourceCulture);
            }
        }

        public static string DescriptionText
        {
            get
            {
                return ResourceManager.GetString("DescriptionText", resourceCulture);
            }
        }

        public static string DetailName
        {
            get
            {
                return ResourceManager.GetString("DetailName", resourceCulture);
            }
        }

        public static string DifferentPassword
        {
            get
            {
                return ResourceManager.GetString("DifferentPassword", resourceCulture);
            }
        }

        public static string DownloadOverText
        {
            get
            {
                return ResourceManager.GetString("DownloadOverText", resourceCulture);
            }
        }

        public static string DownloadViewTitle
        {
            get
            {
                return ResourceManager.GetString("DownloadViewTitle", resourceCulture);
            }
        }

        public static string DownLoadwaiting
        {
            get
            {
                return ResourceManager.GetString("DownLoadwaiting", resourceCulture);
            }
        }

        public static string EditSuccessfulTxt
        {
            get
            {
                return ResourceManager.GetString("EditSuccessfulTxt", resourceCulture);
            }
        }

        public static string EmptyFolderBody
        {
            get
            {
                return ResourceManager.GetString("EmptyFolderBody", resourceCulture);
            }
        }

        public static string EmptyFolderHead
        {
            get
            {
                return ResourceManager.GetString("EmptyFolderHead", resourceCulture);
            }
        }

        public static string ErrorText
        {
            get
            {
                return ResourceManager.GetString("ErrorText", resourceCulture);
            }
        }

        public static string ExitMess
        {
            get
            {
                return ResourceManager.GetString("ExitMess", resourceCulture);
            }
        }

        public static string ExitTitle
        {
            get
            {
                return ResourceManager.GetString("ExitTitle", resourceCulture);
            }
        }

        public static string FolderInfo
        {
            get
            {
                return ResourceManager.GetString("FolderInfo", resourceCulture);
            }
        }

        public static string GallaryUnSupport
        {
            get
            {
                return ResourceManager.GetString("GallaryUnSupport", resourceCulture);
            }
        }

        public static string InputVoiceUploadTitle
        {
            get
            {
                return ResourceManager.GetString("InputVoiceUploadTitle", resourceCulture);
            }
        }

        public static string InvalidCreatName
        {
            get
            {
                return ResourceManager.GetString("InvalidCreatName", resourceCulture);
            }
        }

        public static string InvalidEmailAddress
        {
            get
            {
                return ResourceManager.GetString("InvalidEmailAddress", resourceCulture);
            }
        }

        public static string InvalidNewName
        {
            get
            {
                return ResourceManager.GetString("InvalidNewName", resourceCulture);
            }
        }

        public static string LogoDrive
        {
            get
            {
                return ResourceManager.GetString("LogoDrive", resourceCulture);
            }
        }

        public static string LogoHQ
        {
            get
            {
                return ResourceManager.GetString("LogoHQ", resourceCulture);
            }
        }

        public static string LogoName
        {
            get
            {
                return ResourceManager.GetString("LogoName", resourceCulture);
            }
        }

        public static string logonChkRemeberMe
        {
            get
            {
                return ResourceManager.GetString("logonChkRemeberMe", resourceCulture);
            }
        }

        public static string logonHypForgotLink
        {
            get
            {
                return ResourceManager.GetString("logonHypForgotLink", resourceCulture);
            }
        }

        public static string logonnameNull
        {
            get
            {
                return ResourceManager.GetString("logonnameNull", resourceCulture);
            }
        }

        public static string logonpasswordNull
        {
            get
            {
                return ResourceManager.GetString("logonpasswordNull", resourceCulture);
            }
        }

        public static string LogonTitle
        {
            get
            {
                return ResourceManager.GetString("LogonTitle", resourceCulture);
            }
        }

        public static string LogoPass
        {
            get
            {
                return ResourceManager.GetString("LogoPass", resourceCulture);
            }
        }

        public static string MaxDownloadText
        {
            get
            {
                return ResourceManager.GetString("MaxDownloadText", resourceCulture);
            }
        }

        public static string MaxSpaceText
        {
            get
            {
                return ResourceManager.GetString("MaxSpaceText", resourceCulture);
            }
        }

        public static string MboxDelete
        {
            get
            {
                return ResourceManager.GetString("MboxDelete", resourceCulture);
            }
        }

        public static string ModifyTime
        {
            get
            {
                return ResourceManager.GetString("ModifyTime", resourceCulture);
            }
        }

        public static string MoveGalleryComplete
        {
            get
            {
                return ResourceManager.GetString("MoveGalleryComplete", resourceCulture);
            }
        }

        public static string MultimediaPrompt
        {
            get
            {
                return ResourceManager.GetString("MultimediaPrompt", resourceCulture);
            }
        }

        public static string MyAccountTitle
        {
            get
            {
                return ResourceManager.GetString("MyAccountTitle", resourceCulture);
            }
        }

        public static string MyStorageTitle
        {
            get
            {
                return ResourceManager.GetString("MyStorageTitle", resourceCulture);
            }
        }

        public static string NetworkNotAvailable
        {
            get
            {
                return ResourceManager.GetString("NetworkNotAvailable", resourceCulture);
            }
        }

        public static string NewFileItem
        {
            get
            {
                return ResourceManager.GetString("NewFileItem", resourceCulture);
            }
        }

        public static string NewFileNameText
        {
            get
            {
                return ResourceManager.GetString("NewFileNameText", resourceCulture);
            }
        }

        public static string NewFolderItem
        {
            get
            {
                return ResourceManager.GetString("NewFolderItem", resourceCulture);
            }
        }

        public static string NewFolderNameText
        {
            get
            {
                return ResourceManager.GetString("NewFolderNameText", resourceCulture);
            }
        }

        public static string NewTextFileTitle
        {
            get
            {
                return ResourceManager.GetString("NewTextFileTitle", resourceCulture);
            }
        }

        public static string NoDLBytes
        {
            get
            {
                return ResourceManager.GetString("NoDLBytes", resourceCulture);
            }
        }

        public static string NullForConfirmPassword
        {
            get
            {
                return ResourceManager.GetString("NullForConfirmPassword", resourceCulture);
            }
        }

        public static string NullForEmail
        {
            get
            {
                return ResourceManager.GetString("NullForEmail", resourceCulture);
            }
        }

        public static string NullForFileName
        {
            get
            {
                return ResourceManager.GetString("NullForFileName", resourceCulture);
            }
        }

        public static string NullForFolderName
        {
            get
            {
                return ResourceManager.GetString("NullForFolderName", resourceCulture);
            }
        }

        public static string NullForPassword
        {
            get
            {
                return ResourceManager.GetString("NullForPassword", resourceCulture);
            }
        }

        public static string NullForTextDocument
        {
            get
            {
                return ResourceManager.GetString("NullForTextDocument", resourceCulture);
            }
        }

        public static string NullForUserName
        {
            get
            {
                return ResourceManager.GetString("NullForUserName", resourceCulture);
            }
        }

        public static string OfficeDocumentPrompt
        {
            get
            {
                return ResourceManager.GetString("OfficeDocumentPrompt", resourceCulture);
            }
        }

        public static string OfficePromptLinkBtn
        {
            get
            {
                return ResourceManager.GetString("OfficePromptLinkBtn", resourceCulture);
            }
        }

        public static string OpenFileFailedText
        {
            get
            {
                return ResourceManager.GetString("OpenFileFailedText", resourceCulture);
            }
        }

        public static string PathText
        {
            get
            {
                return ResourceManager.GetString("PathText", resourceCulture);
            }
        }

        public static string PlayMovie
        {
            get
            {
                return ResourceManager.GetString("PlayMovie", resourceCulture);
            }
        }

        public static string pleaseWait
        {
            get
            {
                return ResourceManager.GetString("pleaseWait", resourceCulture);
            }
        }

        public static string SameFileNameText
        {
            get
            {
                return ResourceManager.GetString("SameFileNameText", resourceCulture);
            }
        }

        public static string SameFileNameTitle
        {
            get
            {
                return ResourceManager.GetString("SameFileNameTitle", resourceCulture);
            }
        }

        public static string SameFolderNameTitle
        {
            get
            {
                return ResourceManager.GetString("SameFolderNameTitle", resourceCulture);
            }
        }

        public static string SameFolderNameTxt
        {
            get
            {
                return ResourceManager.GetString("SameFolderNameTxt", resourceCulture);
            }
        }

        public static string ShareToMeTitle
        {
            get
            {
                return ResourceManager.GetString("ShareToMeTitle", resourceCulture);
            }
        }

        public static string ShowFileTitle
        {
            get
            {
                return ResourceManager.GetString("ShowFileTitle", resourceCulture);
            }
        }

        public static string ShowFolderDetailTitle
        {
            get
            {
                return ResourceManager.GetString("ShowFolderDetailTitle", resourceCulture);
            }
        }

        public static string showFolderTitle
        {
            get
            {
                return ResourceManager.GetString("showFolderTitle", resourceCulture);
            }
        }

        public static string SignupconfPass
        {
            get
            {
                return ResourceManager.GetString("SignupconfPass", resourceCulture);
            }
        }

        public static string SignupEmail
        {
            get
            {
                return ResourceManager.GetString("SignupEmail", resourceCulture);
            }
        }

        public static string signupTitle
        {
            get
            {
                return ResourceManager.GetString("signupTitle", resourceCulture);
            }
        }

        public static string Size
        {
            get
            {
                return ResourceManager.GetString("Size", resourceCulture);
            }
        }

        public static string toolbarBtnCamera
        {
            get
            {
                return ResourceManager.GetString("toolbarBtnCamera", resourceCulture);
            }
        }

        public static string toolbarBtnCancle
        {
            get
            {
                return ResourceManager.GetString("toolbarBtnCancle", resourceCulture);
            }
        }

        public static string toolbarBtnCreat
        {
            get
            {
                return ResourceManager.GetString("toolbarBtnCreat", resourceCulture);
            }
        }

        public static string toolbarBtnEdit
        {
            get
            {
                return ResourceManager.GetString("toolbarBtnEdit", resourceCulture);
            }
        }

        public static string toolbarBtnGallery
        {
            get
            {
                return ResourceManager.GetString("toolbarBtnGallery", resourceCulture);
            }
        }

        public static string toolbarBtnMoveGallery
        {
            get
            {
                return ResourceManager.GetString("toolbarBtnMoveGallery", resourceCulture);
            }
        }

        public static string toolbarBtnNewFile
        {
            get
            {
                return ResourceManager.GetString("toolbarBtnNewFile", resourceCulture);
            }
        }

        public static string toolbarBtnNewFolder
        {
            get
            {
                return ResourceManager.GetString("toolbarBtnNewFolder", resourceCulture);
            }
        }

        public static string toolbarBtnOK
        {
            get
            {
                return ResourceManager.GetString("toolbarBtnOK", resourceCulture);
            }
        }

        public static string toolbarBtnOpen
        {
            get
            {
                return ResourceManager.GetString("toolbarBtnOpen", resourceCulture);
            }
        }

        public static string toolbarBtnOriginalImg
        {
            get
            {
                return ResourceManager.GetString("toolbarBtnOriginalImg", resourceCulture);
            }
        }

        public static string toolbarBtnPlay
        {
            get
            {
                return ResourceManager.GetString("toolbarBtnPlay", resourceCulture);
            }
        }

        public static string toolbarBtnRefresh
        {
            get
            {
                return ResourceManager.GetString("toolbarBtnRefresh", resourceCulture);
            }
        }

        public static string toolbarBtnShare
        {
            get
            {
                return ResourceManager.GetString("toolbarBtnShare", resourceCulture);
            }
        }

        public static string toolbarBtnUpload
        {
            get
            {
                return ResourceManager.GetString("toolbarBtnUpload", resourceCulture);
            }
        }

        public static string toolbarDetail
        {
            get
            {
                return ResourceManager.GetString("toolbarDetail", resourceCulture);
            }
        }

        public static string toolbarDownload
        {
            get
            {
                return ResourceManager.GetString("toolbarDownload", resourceCulture);
            }
        }

        public static string toolbarItemAccount
        {
            get
            {
                return ResourceManager.GetString("toolbarItemAccount", resourceCulture);
            }
        }

        public static string toolbarItemForgot
        {
            get
            {
                return ResourceManager.GetString("toolbarItemForgot", resourceCulture);
            }
        }

        public static string toolbarItemLogoff
        {
            get
            {
                return ResourceManager.GetString("toolbarItemLogoff", resourceCulture);
            }
        }

        public static string toolbarView
        {
            get
            {
                return ResourceManager.GetString("toolbarView", resourceCulture);
            }
        }

        public static string UploadCompleteText
        {
            get
            {
                return ResourceManager.GetString("UploadCompleteText", resourceCulture);
            }
        }

        public static string UpLoadwaiting
        {
            get
            {
                return ResourceManager.GetString("UpLoadwaiting", resourceCulture);
            }
        }

        public static string UsedDownloadBtyeText
        {
            get
            {
                return ResourceManager.GetString("UsedDownloadBtyeText", resourceCulture);
            }
        }

        public static string UseTALROROEmail
        {
            get
            {
                return ResourceManager.GetString("UseTALROROEmail", resourceCulture);
            }
        }

        public static string UsedSpaceText
        {
            get
            {
                return ResourceManager.GetString("UsedSpaceText", resourceCulture);
            }
        }

        public static string userCellPhoneText
        {
            get
            {
                return ResourceManager.GetString("userCellPhoneText", resourceCulture);
            }
        }

        public static string userTypeText
        {
            get
            {
                return ResourceManager.GetString("userTypeText", resourceCulture);
            }
        }

        public static string VersionTxt
        {
            get
            {
                return ResourceManager.GetString("VersionTxt", resourceCulture);
            }
        }

        public static string VoiceUploadTitle
        {
            get
            {
                return ResourceManager.GetString("VoiceUploadTitle", resourceCulture);
            }
        }
    }
}
