/*
 * Opaque 54-byte native block flagged UnsafeValueType; only its first eight bytes have a field.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 54), NativeCppClass, DebugInfoInPDB, UnsafeValueType, MiscellaneousBits(65)]
internal struct NativeBlock54
{
	private long data;
}
