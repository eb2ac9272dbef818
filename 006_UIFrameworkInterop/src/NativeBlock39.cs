/*
 * Opaque 39-byte native block flagged UnsafeValueType; only its first eight bytes have a field.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 39), NativeCppClass, UnsafeValueType, MiscellaneousBits(65), DebugInfoInPDB]
internal struct NativeBlock39
{
	private long data;
}
