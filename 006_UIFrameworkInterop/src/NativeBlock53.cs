/*
 * Opaque 53-byte native block flagged UnsafeValueType; only its first eight bytes have a field.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 53), DebugInfoInPDB, MiscellaneousBits(65), UnsafeValueType, NativeCppClass]
internal struct NativeBlock53
{
	private long data;
}
