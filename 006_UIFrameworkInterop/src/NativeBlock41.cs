/*
 * Opaque 41-byte native block flagged UnsafeValueType; only its first eight bytes have a field.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 41), DebugInfoInPDB, NativeCppClass, UnsafeValueType, MiscellaneousBits(65)]
internal struct NativeBlock41
{
	private long data;
}
