/*
 * Declares three HostNative entry points as internal Cdecl calls on raw pointers, so callers need
 * an unsafe context and must keep the pointed-to structures valid during each call.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    /// <summary>
    /// SetLastError lets Marshal.GetLastWin32Error read the native error after the call.
    /// </summary>
    [DllImport("HostNative", CallingConvention=CallingConvention.Cdecl, EntryPoint="adw", SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void adw(AString* destination, AString* source);
    [DllImport("HostNative", CallingConvention=CallingConvention.Cdecl, EntryPoint="ahj", SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void ahj(AString* target);
    [DllImport("HostNative", CallingConvention=CallingConvention.Cdecl, EntryPoint="ajb", SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void ajb(ResourceId* target);
}
