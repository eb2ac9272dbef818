/*
 * Opaque 52-byte native block flagged UnsafeValueType; only its first eight bytes have a field.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 52), NativeCppClass, UnsafeValueType, DebugInfoInPDB, MiscellaneousBits(65)]
internal struct NativeBlock52
{
	private long data;
}
