/*
 * Explicit values pin each result to a fixed number, from OK at 0 to PasswordWrong at 4.
 */
namespace TALRORO.Common.Encryption
{
    public enum EncryptResult
    {
        OK =0,
        FailedToRead = 1,
        FailedToWrite = 2,
        FailedToParseHeader = 3,
        PasswordWrong = 4
    }
}
