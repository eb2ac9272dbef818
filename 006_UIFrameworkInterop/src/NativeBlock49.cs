/*
 * Opaque 49-byte native block flagged UnsafeValueType; only its first eight bytes have a field.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 49), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB, UnsafeValueType]
internal struct NativeBlock49
{
	private long data;
}
