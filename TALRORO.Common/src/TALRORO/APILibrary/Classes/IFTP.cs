/*
 * Describes one file for FTP by its name and target folder, with two upload-state flags.
 */
namespace TALRORO.APILibrary.Classes
{
    public interface IFTP
    {
        string FileName { get; set; }
        string FTPFolder { get; set; }
        bool IsUploaded { get; set; }
        bool IsUploading { get; set; }

       
    }
}
