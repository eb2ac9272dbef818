/*
 * Declares the HostNative functions the VSTA hookups use to query and mark native documents, reach
 * a document's macro element and hand hookup data to a native container; all are Cdecl on raw
 * pointers that callers must keep valid.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace VSTA
{
    /// <summary>
    /// The host's native functions that the hookups call.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe class NativeMethods
    {
        [DllImport("HostNative", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool BasicFileInfo_IsCheckedOutOrNotNeeded(ADocument* pADoc, APIVSTAMacroElem* pElem);

        [DllImport("HostNative", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool ADocument_isWorkshared(ADocument* pADoc);

        [DllImport("HostNative", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void ADocument_setModified(ADocument* pADoc);

        [DllImport("HostNative", CallingConvention = CallingConvention.Cdecl)]
        internal static extern APIVSTAMacroElem* ADocument_getVSTAMacroElem(ADocument* pADoc);

        /// <summary>
        /// Module1.sp uses this to turn a view document into the key that HookupMgr matches hookups
        /// by.
        /// </summary>
        [DllImport("HostNative", CallingConvention = CallingConvention.Cdecl)]
        internal static extern ADocument* MFCDoc_getADocument(MFCDoc* pMFCDoc);

        [DllImport("HostNative", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void ValueBox_add(ValueBox* pBox, VSTAHookupData* pData);
    }
}
