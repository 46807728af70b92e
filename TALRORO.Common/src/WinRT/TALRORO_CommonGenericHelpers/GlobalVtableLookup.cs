/*
 * Lets managed objects be handed to native WinRT code through .NET ComWrappers. A module
 * initializer registers two callbacks with ComWrappersSupport. Given a Type, one returns the COM
 * interface entries (IID plus vtable pointer) to expose, and the other returns the WinRT runtime
 * class name; both match on the exact text of Type.ToString(). Before returning entries, the first
 * callback reads the Initialized property of per-interface helper classes so their static setup
 * has run. IReadOnlyList_byte is one such helper: its unmanaged entry points serve the read-only
 * byte list methods and turn any managed exception into an HRESULT.
 */
namespace WinRT.TALRORO_CommonGenericHelpers
{
    using global::System;
    using global::System.Collections.ObjectModel;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;

    internal static partial class IReadOnlyList_byte
    {
        /// <summary>
        /// Reading this property forces the type's static initializer, and thus Init(), to run.
        /// Every shown caller discards the value and reads it only for that effect.
        /// </summary>
        internal static bool Initialized => _initialized;

        /// <summary>
        /// UnmanagedCallersOnly with stdcall makes this method a native function-pointer target for
        /// a vtable slot. It cannot be called from managed code, and an exception escaping it would
        /// end the process, which is why the whole body sits in a catch-all that returns an HRESULT
        /// instead.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe int Do_Abi_GetAt_0(IntPtr thisPtr, uint index, byte* __return_value__)
        {
            // The native out slot is zeroed before the call, so the caller reads 0 rather than
            // leftover memory if the call throws.
            byte __retval = default;
            *__return_value__ = default;
            try
            {
                // Forwards to the shared ABI helper for IReadOnlyList<byte>. The element is
                // written to the caller's slot only after the helper returns normally.
                __retval = ABI.System.Collections.Generic.IReadOnlyListMethods<byte>.Abi_GetAt_0(thisPtr, index);
                *__return_value__ = __retval;
            }
            catch (global::System.Exception __exception__)
            {
                // Records the exception as error info for the native caller, then converts it to a
                // failing HRESULT. The success path returns 0, which is S_OK.
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            return 0;
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe int Do_Abi_IndexOf_2(IntPtr thisPtr, byte value, uint* index, byte* __return_value__)
        {
            // The bool result crosses the ABI as one byte, 1 for found and 0 for not found, and
            // the position goes through a separate out pointer. Both are zeroed first, so a
            // failure reads as "not found at index 0".
            bool __retval = default;
            *index = default;
            *__return_value__ = default;
            uint __index_local = default;
            try
            {
                // The index is staged in a local and copied to the native pointer only after the
                // helper returns, together with the found flag.
                __retval = ABI.System.Collections.Generic.IReadOnlyListMethods<byte>.Abi_IndexOf_2(thisPtr, value, out __index_local);
                *index = __index_local;
                *__return_value__ = (byte)(__retval ? 1 : 0);
            }
            catch (global::System.Exception __exception__)
            {
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            return 0;
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe int Do_Abi_GetMany_3(IntPtr thisPtr, uint startIndex, int __itemsSize, IntPtr items, uint* __return_value__)
        {
            uint __retval = default;
            *__return_value__ = default;
            // Builds a managed byte array from the caller's buffer, given as __itemsSize elements
            // at items. This happens before the try, and the helper fills that array starting at
            // startIndex.
            byte[] __items = global::WinRT.MarshalBlittable<byte>.FromAbiArray((__itemsSize, items));
            try
            {
                __retval = ABI.System.Collections.Generic.IReadOnlyListMethods<byte>.Abi_GetMany_3(thisPtr, startIndex, ref __items);
                // Moves the filled managed array into the caller's buffer at items. Per
                // IVectorView.GetMany, the return value is the count of items retrieved, which can
                // be less than __itemsSize near the end of the list.
                global::WinRT.MarshalBlittable<byte>.CopyManagedArray(__items, items);
                *__return_value__ = __retval;
            }
            catch (global::System.Exception __exception__)
            {
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            return 0;
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe int Do_Abi_get_Size_1(IntPtr thisPtr, uint* __return_value__)
        {
            uint __retval = default;
            *__return_value__ = default;
            try
            {
                // The property getter slot for the element count, returned as an unsigned 32-bit
                // value. Like the other slots, it reports 0 on failure.
                __retval = ABI.System.Collections.Generic.IReadOnlyListMethods<byte>.Abi_get_Size_1(thisPtr);
                *__return_value__ = __retval;
            }
            catch (global::System.Exception __exception__)
            {
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            return 0;
        }

        /// <summary>
        /// A static field initializer, so Init() runs once when the type is first initialized,
        /// which any read of Initialized triggers.
        /// </summary>
        private static readonly bool _initialized = Init();
    }

    internal static class GlobalVtableLookup
    {
        /// <summary>
        /// ModuleInitializer makes the runtime call this once, before other code in this module
        /// runs, so both lookups are registered before any object from here is handed to native
        /// code.
        /// </summary>
        [global::System.Runtime.CompilerServices.ModuleInitializer]
        internal static void InitializeGlobalVtableLookup()
        {
            // Both callbacks are registered together because they answer for the same set of
            // types. Each returns null for a type it does not list.
            ComWrappersSupport.RegisterTypeComInterfaceEntriesLookup(LookupVtableEntries);
            ComWrappersSupport.RegisterTypeRuntimeClassNameLookup(LookupRuntimeClassName);
        }

        /// <summary>
        /// Matching is by exact string, so the keys follow Type.ToString() formatting. Generic
        /// types appear with a backtick, the arity and bracketed full argument names:
        /// List&lt;string&gt; becomes "System.Collections.Generic.List`1[System.String]". Any type
        /// whose text differs falls through to null.
        /// </summary>
        private static global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry[] LookupVtableEntries(Type type)
        {
            var interfaceType = type.ToString();
            // List<string> and ReadOnlyCollection<string> share one set of 13 entries. These cover
            // IList<string>, IReadOnlyList<string> and IEnumerable<string>, read-only list and
            // enumerable views over IEnumerable<char>, IEnumerable<object>, IEnumerable and
            // object, and the non-generic IList and IEnumerable.
            if (interfaceType == "System.Collections.Generic.List`1[System.String]" || interfaceType == "System.Collections.ObjectModel.ReadOnlyCollection`1[System.String]")
            {
                // These 12 reads run each helper's static setup before the entries are returned.
                // The discards make clear that only the read matters, not the value.
                _ = IList_string.Initialized;
                _ = IReadOnlyList_string.Initialized;
                _ = IEnumerable_char.Initialized;
                _ = IReadOnlyList_System_Collections_Generic_IEnumerable_char_.Initialized;
                _ = IEnumerable_object.Initialized;
                _ = IReadOnlyList_System_Collections_Generic_IEnumerable_object_.Initialized;
                _ = IReadOnlyList_System_Collections_IEnumerable.Initialized;
                _ = IReadOnlyList_object.Initialized;
                _ = IEnumerable_string.Initialized;
                _ = IEnumerable_System_Collections_Generic_IEnumerable_char_.Initialized;
                _ = IEnumerable_System_Collections_Generic_IEnumerable_object_.Initialized;
                _ = IEnumerable_System_Collections_IEnumerable.Initialized;
                // The first entry, IList<string>, is the interface whose WinRT form,
                // IVector`1<String>, LookupRuntimeClassName gives for these two types.
                return new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry[]
                {
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IListMethods<string>.IID,
                        Vtable = ABI.System.Collections.Generic.IListMethods<string>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IReadOnlyListMethods<string>.IID,
                        Vtable = ABI.System.Collections.Generic.IReadOnlyListMethods<string>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IReadOnlyListMethods<global::System.Collections.Generic.IEnumerable<char>>.IID,
                        Vtable = ABI.System.Collections.Generic.IReadOnlyListMethods<global::System.Collections.Generic.IEnumerable<char>>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IReadOnlyListMethods<global::System.Collections.Generic.IEnumerable<object>>.IID,
                        Vtable = ABI.System.Collections.Generic.IReadOnlyListMethods<global::System.Collections.Generic.IEnumerable<object>>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IReadOnlyListMethods<global::System.Collections.IEnumerable>.IID,
                        Vtable = ABI.System.Collections.Generic.IReadOnlyListMethods<global::System.Collections.IEnumerable>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IReadOnlyListMethods<object>.IID,
                        Vtable = ABI.System.Collections.Generic.IReadOnlyListMethods<object>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IEnumerableMethods<string>.IID,
                        Vtable = ABI.System.Collections.Generic.IEnumerableMethods<string>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IEnumerableMethods<global::System.Collections.Generic.IEnumerable<char>>.IID,
                        Vtable = ABI.System.Collections.Generic.IEnumerableMethods<global::System.Collections.Generic.IEnumerable<char>>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IEnumerableMethods<global::System.Collections.Generic.IEnumerable<object>>.IID,
                        Vtable = ABI.System.Collections.Generic.IEnumerableMethods<global::System.Collections.Generic.IEnumerable<object>>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IEnumerableMethods<global::System.Collections.IEnumerable>.IID,
                        Vtable = ABI.System.Collections.Generic.IEnumerableMethods<global::System.Collections.IEnumerable>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IEnumerableMethods<object>.IID,
                        Vtable = ABI.System.Collections.Generic.IEnumerableMethods<object>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.IListMethods.IID,
                        Vtable = ABI.System.Collections.IListMethods.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.IEnumerableMethods.IID,
                        Vtable = ABI.System.Collections.IEnumerableMethods.AbiToProjectionVftablePtr,
                    },
                };
            }
            // Seven stream, handle, task and cipher types share a single IDisposable entry, which
            // LookupRuntimeClassName reports as Windows.Foundation.IClosable. No helper's
            // Initialized is read in this branch. "System.Threading.Tasks.Task`1[T]" matches only
            // a type whose text is exactly that string.
            if (interfaceType == "System.IO.MemoryStream" || interfaceType == "System.IO.StreamReader" || interfaceType == "System.Net.Sockets.NetworkStream" || interfaceType == "Microsoft.Win32.SafeHandles.SafeFileHandle" || interfaceType == "System.Threading.Tasks.Task`1[T]" || interfaceType == "System.Security.Cryptography.Aes" || interfaceType == "System.IO.FileStream")
            {
                return new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry[]
                {
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.IDisposableMethods.IID,
                        Vtable = ABI.System.IDisposableMethods.AbiToProjectionVftablePtr,
                    },
                };
            }
            // These two nint-argument keys get no nint-typed entries. They are exposed through
            // object-typed read-only list and enumerable views plus the non-generic IList and
            // IEnumerable, and are named IVectorView`1<Object>.
            if (interfaceType == "System.Collections.Generic.List`1[nint]" || interfaceType == "System.Collections.ObjectModel.ReadOnlyCollection`1[nint]")
            {
                _ = IReadOnlyList_object.Initialized;
                _ = IEnumerable_object.Initialized;
                return new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry[]
                {
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IReadOnlyListMethods<object>.IID,
                        Vtable = ABI.System.Collections.Generic.IReadOnlyListMethods<object>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IEnumerableMethods<object>.IID,
                        Vtable = ABI.System.Collections.Generic.IEnumerableMethods<object>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.IListMethods.IID,
                        Vtable = ABI.System.Collections.IListMethods.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.IEnumerableMethods.IID,
                        Vtable = ABI.System.Collections.IEnumerableMethods.AbiToProjectionVftablePtr,
                    },
                };
            }
            // ToAbiEnumeratorAdapter`1 keys are iterator adapters. Each of the six adapter
            // branches lists the enumerator for its own element type first, any further enumerator
            // views next, and IDisposable last. This one has no further views, so it exposes just
            // two entries.
            if (interfaceType == "ABI.System.Collections.Generic.ToAbiEnumeratorAdapter`1[System.Collections.IEnumerable]")
            {
                _ = IEnumerator_System_Collections_IEnumerable.Initialized;
                return new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry[]
                {
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IEnumeratorMethods<global::System.Collections.IEnumerable>.IID,
                        Vtable = ABI.System.Collections.Generic.IEnumeratorMethods<global::System.Collections.IEnumerable>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.IDisposableMethods.IID,
                        Vtable = ABI.System.IDisposableMethods.AbiToProjectionVftablePtr,
                    },
                };
            }
            // byte[] is the only key in this lookup whose branch reads
            // IReadOnlyList_byte.Initialized, which ties the unmanaged entry points above to byte
            // arrays. It gets seven entries with the non-generic IList first, matching the name
            // Microsoft.UI.Xaml.Interop.IBindableVector.
            if (interfaceType == "System.Byte[]")
            {
                _ = IList_byte.Initialized;
                _ = IReadOnlyList_byte.Initialized;
                _ = IReadOnlyList_object.Initialized;
                _ = IEnumerable_byte.Initialized;
                _ = IEnumerable_object.Initialized;
                return new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry[]
                {
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.IListMethods.IID,
                        Vtable = ABI.System.Collections.IListMethods.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IListMethods<byte>.IID,
                        Vtable = ABI.System.Collections.Generic.IListMethods<byte>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IReadOnlyListMethods<byte>.IID,
                        Vtable = ABI.System.Collections.Generic.IReadOnlyListMethods<byte>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IReadOnlyListMethods<object>.IID,
                        Vtable = ABI.System.Collections.Generic.IReadOnlyListMethods<object>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IEnumerableMethods<byte>.IID,
                        Vtable = ABI.System.Collections.Generic.IEnumerableMethods<byte>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IEnumerableMethods<object>.IID,
                        Vtable = ABI.System.Collections.Generic.IEnumerableMethods<object>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.IEnumerableMethods.IID,
                        Vtable = ABI.System.Collections.IEnumerableMethods.AbiToProjectionVftablePtr,
                    },
                };
            }
            // Besides its two enumerator helpers, this branch also reads
            // IEnumerable_char.Initialized, because its elements are themselves IEnumerable<char>.
            if (interfaceType == "ABI.System.Collections.Generic.ToAbiEnumeratorAdapter`1[System.Collections.Generic.IEnumerable`1[System.Char]]")
            {
                _ = IEnumerable_char.Initialized;
                _ = IEnumerator_System_Collections_Generic_IEnumerable_char_.Initialized;
                _ = IEnumerator_System_Collections_IEnumerable.Initialized;
                return new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry[]
                {
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IEnumeratorMethods<global::System.Collections.Generic.IEnumerable<char>>.IID,
                        Vtable = ABI.System.Collections.Generic.IEnumeratorMethods<global::System.Collections.Generic.IEnumerable<char>>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IEnumeratorMethods<global::System.Collections.IEnumerable>.IID,
                        Vtable = ABI.System.Collections.Generic.IEnumeratorMethods<global::System.Collections.IEnumerable>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.IDisposableMethods.IID,
                        Vtable = ABI.System.IDisposableMethods.AbiToProjectionVftablePtr,
                    },
                };
            }
            // The string adapter reads seven helpers and exposes five enumerator views plus
            // IDisposable. The views are over string, IEnumerable<char>, IEnumerable<object>,
            // IEnumerable and object.
            if (interfaceType == "ABI.System.Collections.Generic.ToAbiEnumeratorAdapter`1[System.String]")
            {
                _ = IEnumerator_string.Initialized;
                _ = IEnumerable_char.Initialized;
                _ = IEnumerator_System_Collections_Generic_IEnumerable_char_.Initialized;
                _ = IEnumerable_object.Initialized;
                _ = IEnumerator_System_Collections_Generic_IEnumerable_object_.Initialized;
                _ = IEnumerator_System_Collections_IEnumerable.Initialized;
                _ = IEnumerator_object.Initialized;
                return new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry[]
                {
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IEnumeratorMethods<string>.IID,
                        Vtable = ABI.System.Collections.Generic.IEnumeratorMethods<string>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IEnumeratorMethods<global::System.Collections.Generic.IEnumerable<char>>.IID,
                        Vtable = ABI.System.Collections.Generic.IEnumeratorMethods<global::System.Collections.Generic.IEnumerable<char>>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IEnumeratorMethods<global::System.Collections.Generic.IEnumerable<object>>.IID,
                        Vtable = ABI.System.Collections.Generic.IEnumeratorMethods<global::System.Collections.Generic.IEnumerable<object>>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IEnumeratorMethods<global::System.Collections.IEnumerable>.IID,
                        Vtable = ABI.System.Collections.Generic.IEnumeratorMethods<global::System.Collections.IEnumerable>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IEnumeratorMethods<object>.IID,
                        Vtable = ABI.System.Collections.Generic.IEnumeratorMethods<object>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.IDisposableMethods.IID,
                        Vtable = ABI.System.IDisposableMethods.AbiToProjectionVftablePtr,
                    },
                };
            }
            // Byte enumerators are offered as both byte and object enumerators. The runtime class
            // name uses the WinRT primitive name UInt8 for byte.
            if (interfaceType == "ABI.System.Collections.Generic.ToAbiEnumeratorAdapter`1[System.Byte]")
            {
                _ = IEnumerator_byte.Initialized;
                _ = IEnumerator_object.Initialized;
                return new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry[]
                {
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IEnumeratorMethods<byte>.IID,
                        Vtable = ABI.System.Collections.Generic.IEnumeratorMethods<byte>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IEnumeratorMethods<object>.IID,
                        Vtable = ABI.System.Collections.Generic.IEnumeratorMethods<object>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.IDisposableMethods.IID,
                        Vtable = ABI.System.IDisposableMethods.AbiToProjectionVftablePtr,
                    },
                };
            }
            // The object-enumerable adapter reads IEnumerable_object as well as its two enumerator
            // helpers.
            if (interfaceType == "ABI.System.Collections.Generic.ToAbiEnumeratorAdapter`1[System.Collections.Generic.IEnumerable`1[System.Object]]")
            {
                _ = IEnumerable_object.Initialized;
                _ = IEnumerator_System_Collections_Generic_IEnumerable_object_.Initialized;
                _ = IEnumerator_System_Collections_IEnumerable.Initialized;
                return new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry[]
                {
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IEnumeratorMethods<global::System.Collections.Generic.IEnumerable<object>>.IID,
                        Vtable = ABI.System.Collections.Generic.IEnumeratorMethods<global::System.Collections.Generic.IEnumerable<object>>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IEnumeratorMethods<global::System.Collections.IEnumerable>.IID,
                        Vtable = ABI.System.Collections.Generic.IEnumeratorMethods<global::System.Collections.IEnumerable>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.IDisposableMethods.IID,
                        Vtable = ABI.System.IDisposableMethods.AbiToProjectionVftablePtr,
                    },
                };
            }
            // The narrowest adapter branch: an object enumerator plus IDisposable.
            if (interfaceType == "ABI.System.Collections.Generic.ToAbiEnumeratorAdapter`1[System.Object]")
            {
                _ = IEnumerator_object.Initialized;
                return new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry[]
                {
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.Collections.Generic.IEnumeratorMethods<object>.IID,
                        Vtable = ABI.System.Collections.Generic.IEnumeratorMethods<object>.AbiToProjectionVftablePtr,
                    },
                    new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                    {
                        IID = ABI.System.IDisposableMethods.IID,
                        Vtable = ABI.System.IDisposableMethods.AbiToProjectionVftablePtr,
                    },
                };
            }


            // For any type not listed above, null is returned, so this lookup supplies no entries
            // for it.
            return null;
        }
        /// <summary>
        /// Uses the same keys as LookupVtableEntries in the same order. A type added to only one of
        /// the two would get entries without a WinRT name, or a name without entries. Each name
        /// here is the WinRT form of the first interface in that type's entry array, for example
        /// IDisposable → Windows.Foundation.IClosable and IEnumerator&lt;byte&gt; →
        /// IIterator`1&lt;UInt8&gt;.
        /// </summary>
        private static string LookupRuntimeClassName(Type type)
        {
            var interfaceType = type.ToString();
            if (interfaceType == "System.Collections.Generic.List`1[System.String]" || interfaceType == "System.Collections.ObjectModel.ReadOnlyCollection`1[System.String]")
            {
                // WinRT generic names use backtick arity with angle brackets and WinRT primitive
                // names such as String, Object and UInt8, not the .NET bracket form used in the
                // keys.
                return "Windows.Foundation.Collections.IVector`1<String>";
            }
            if (interfaceType == "System.IO.MemoryStream" || interfaceType == "System.IO.StreamReader" || interfaceType == "System.Net.Sockets.NetworkStream" || interfaceType == "Microsoft.Win32.SafeHandles.SafeFileHandle" || interfaceType == "System.Threading.Tasks.Task`1[T]" || interfaceType == "System.Security.Cryptography.Aes" || interfaceType == "System.IO.FileStream")
            {
                return "Windows.Foundation.IClosable";
            }
            if (interfaceType == "System.Collections.Generic.List`1[nint]" || interfaceType == "System.Collections.ObjectModel.ReadOnlyCollection`1[nint]")
            {
                return "Windows.Foundation.Collections.IVectorView`1<Object>";
            }
            if (interfaceType == "ABI.System.Collections.Generic.ToAbiEnumeratorAdapter`1[System.Collections.IEnumerable]")
            {
                // Non-generic IEnumerable appears here under its XAML interop name,
                // IBindableIterable, inside the iterator name.
                return "Windows.Foundation.Collections.IIterator`1<Microsoft.UI.Xaml.Interop.IBindableIterable>";
            }
            if (interfaceType == "System.Byte[]")
            {
                return "Microsoft.UI.Xaml.Interop.IBindableVector";
            }
            if (interfaceType == "ABI.System.Collections.Generic.ToAbiEnumeratorAdapter`1[System.Collections.Generic.IEnumerable`1[System.Char]]")
            {
                return "Windows.Foundation.Collections.IIterator`1<Windows.Foundation.Collections.IIterable`1<Char>>";
            }
            if (interfaceType == "ABI.System.Collections.Generic.ToAbiEnumeratorAdapter`1[System.String]")
            {
                return "Windows.Foundation.Collections.IIterator`1<String>";
            }
            if (interfaceType == "ABI.System.Collections.Generic.ToAbiEnumeratorAdapter`1[System.Byte]")
            {
                return "Windows.Foundation.Collections.IIterator`1<UInt8>";
            }
            if (interfaceType == "ABI.System.Collections.Generic.ToAbiEnumeratorAdapter`1[System.Collections.Generic.IEnumerable`1[System.Object]]")
            {
                return "Windows.Foundation.Collections.IIterator`1<Windows.Foundation.Collections.IIterable`1<Object>>";
            }
            if (interfaceType == "ABI.System.Collections.Generic.ToAbiEnumeratorAdapter`1[System.Object]")
            {
                return "Windows.Foundation.Collections.IIterator`1<Object>";
            }
            // Unknown types get null, the same as in LookupVtableEntries.
            return null;
        }
    }
}
