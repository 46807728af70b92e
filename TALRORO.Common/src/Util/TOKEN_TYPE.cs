/*
 * Win32 token kinds, where TokenPrimary is pinned to 1, so TokenImpersonation is 2.
 */
namespace TALRORO.Common.Util
{
    public enum TOKEN_TYPE
    {
     
        TokenPrimary = 1,
        TokenImpersonation
    }
}
