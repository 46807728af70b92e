/*
 * Two purchase kinds with fixed values: Subscribe is 0 and Deposit is 1.
 */
namespace TALRORO.Common.Enums
{
    public enum EnumPurchaseType
    {
        Subscribe = 0,
        Deposit = 1
    }
}
