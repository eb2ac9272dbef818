/*
 * Bridges a native host library and VSTA scripting support through static helpers. Security is
 * read by fetching an options pointer from the host and passing it to a second native export.
 * Debugging and hookup requests are forwarded to VSTA singletons, and identifiers are checked with
 * the CodeDOM language providers.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using Localization;
using crs;

internal partial class Module1
{
    [DllImport("HostNative", CallingConvention=CallingConvention.Cdecl, EntryPoint="GetAppSecurity", SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe APIVSTAAppSecurity GetAppSecurity(Options* options);
    [DllImport("HostNative", CallingConvention=CallingConvention.Cdecl, EntryPoint="getOptions", SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern unsafe Options* getOptions();

    /// <summary>
    /// U1 marshals the result as a single byte for callers on the native side.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasNoParameters(EnvDTE.CodeElement element)
    {
        EnvDTE.CodeFunction function = (EnvDTE.CodeFunction) element;
        // The explicit cast throws InvalidCastException for a non-function element rather than
        // yielding null, so callers must pass CodeFunction elements; the null check only guards a
        // null element.
        // Returns true only for a non-null function with zero parameters.
        return (function != null) && (function.Parameters.Count == 0);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsSecurityPermitted()
    {
        bool flag = true;
        // getOptions runs first so that its pointer can be handed straight to GetAppSecurity.
        switch (GetAppSecurity(getOptions()))
        {
            // Only the lowest level denies; Low and every other value leave flag true, so Low
            // returns true just as the default case does.
            case APIVSTAAppSecurity.APIVSTAAppSecurityLowest:
                flag = false;
                break;

            case APIVSTAAppSecurity.APIVSTAAppSecurityLow:
                break;

            default:
                flag = true;
                break;
        }
        return flag;
    }

    internal static void vstaStopDebugging()
    {
        VSTA.DesignTime.StopDebugging();
    }

    internal static unsafe void vstaGetHookupDatas(ValueBox* vstaHookupDatas)
    {
        VSTA.HookupMgr.GetInstance().GetHookupDatas(vstaHookupDatas);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool vstaIsEnabled()
    {
        // Scripting counts as enabled exactly when HookupMgr has not been disabled by an
        // exception.
        return IsHookupAvailable();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool vstaHasMacros(MFCDoc* pMFCDoc)
    {
        return sp(pMFCDoc);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsHookupAvailable()
    {
        return !VSTA.HookupMgr.IsDisabledByException();
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsValidCodeIdentifier(string identifier, [MarshalAs(UnmanagedType.U1)] bool isCSharp)
    {
        // The flag selects language rules, so a name can pass one provider and fail the other:
        // "Dim" is valid C# but is a Visual Basic keyword.
        if (isCSharp)
        {
            return new Microsoft.CSharp.CSharpCodeProvider().IsValidIdentifier(identifier);
        }
        return new Microsoft.VisualBasic.VBCodeProvider().IsValidIdentifier(identifier);
    }
}
