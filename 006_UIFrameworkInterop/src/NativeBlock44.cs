/*
 * Opaque 44-byte native block flagged UnsafeValueType; only its first eight bytes have a field.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 44), NativeCppClass, UnsafeValueType, DebugInfoInPDB, MiscellaneousBits(65)]
internal struct NativeBlock44
{
	private long data;
}
