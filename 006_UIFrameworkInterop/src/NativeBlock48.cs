/*
 * Opaque 48-byte native block flagged UnsafeValueType; only its first eight bytes have a field.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 48), UnsafeValueType, MiscellaneousBits(65), NativeCppClass, DebugInfoInPDB]
internal struct NativeBlock48
{
	private long data;
}
