/*
 * Opaque 50-byte native block flagged UnsafeValueType; only its first eight bytes have a field.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 50), UnsafeValueType, DebugInfoInPDB, MiscellaneousBits(65), NativeCppClass]
internal struct NativeBlock50
{
	private long data;
}
