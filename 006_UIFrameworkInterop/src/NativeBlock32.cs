/*
 * Opaque 32-byte native block flagged UnsafeValueType; only its first eight bytes have a field.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 32), UnsafeValueType, MiscellaneousBits(65), NativeCppClass, DebugInfoInPDB]
internal struct NativeBlock32
{
	private long data;
}
