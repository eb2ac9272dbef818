/*
 * Opaque 40-byte native block flagged UnsafeValueType; only its first eight bytes have a field.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 40), DebugInfoInPDB, NativeCppClass, UnsafeValueType, MiscellaneousBits(65)]
internal struct NativeBlock40
{
	private long data;
}
