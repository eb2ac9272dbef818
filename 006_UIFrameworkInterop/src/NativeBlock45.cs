/*
 * Opaque 45-byte native block flagged UnsafeValueType; only its first eight bytes have a field.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 45), DebugInfoInPDB, MiscellaneousBits(65), NativeCppClass, UnsafeValueType]
internal struct NativeBlock45
{
	private long data;
}
