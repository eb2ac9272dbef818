/*
 * Opaque 33-byte native block flagged UnsafeValueType; only its first eight bytes have a field.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 33), UnsafeValueType, MiscellaneousBits(65), DebugInfoInPDB, NativeCppClass]
internal struct NativeBlock33
{
	private long data;
}
