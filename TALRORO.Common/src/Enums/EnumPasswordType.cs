/*
 * Values start at 1, so default(EnumPasswordType), which is 0, matches no member.
 */
namespace TALRORO.Common.Enums
{
    public enum EnumPasswordType
    {
        LogOn =1,
        Security =2,
        Encrypt =3,
        LockScreen =4
        
    }
}
