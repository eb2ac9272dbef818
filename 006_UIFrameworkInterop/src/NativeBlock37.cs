/*
 * Opaque 37-byte native block flagged UnsafeValueType; only its first eight bytes have a field.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 37), NativeCppClass, UnsafeValueType, MiscellaneousBits(65), DebugInfoInPDB]
internal struct NativeBlock37
{
	private long data;
}
