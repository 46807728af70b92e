/*
 * Supplies the COM interface list that WinRT interop exposes for one managed type: a single
 * INotifyPropertyChanged entry pairing that interface's IID with its projection vtable pointer.
 */
namespace WinRT.TALRORO_CommonVtableClasses
{
    using static System.Runtime.InteropServices.ComWrappers;

    internal sealed class TALRORO_Common_Properties_SettingsWinRTTypeDetails : IWinRTExposedTypeDetails
    {
        public ComInterfaceEntry[] GetExposedInterfaces()
        {
            // A new one-element array is built on each call, so a caller that keeps or changes the
            // result does not affect later calls.
            return new ComInterfaceEntry[]
            {
                new ComInterfaceEntry
                {
                    IID = global::ABI.System.ComponentModel.INotifyPropertyChangedMethods.IID,
                    Vtable = global::ABI.System.ComponentModel.INotifyPropertyChangedMethods.AbiToProjectionVftablePtr,
                }
            };
        }
    }
}
