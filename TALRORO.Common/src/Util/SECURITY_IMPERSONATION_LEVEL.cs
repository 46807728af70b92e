/*
 * Win32 impersonation levels in their native order, from SecurityAnonymous at 0 to
 * SecurityDelegation at 3.
 */
namespace TALRORO.Common.Util
{
    public enum SECURITY_IMPERSONATION_LEVEL
    {    
		SecurityAnonymous,		
        SecurityIdentification,		
        SecurityImpersonation,		
        SecurityDelegation
	}
}
