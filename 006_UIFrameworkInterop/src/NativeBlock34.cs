/*
 * Opaque 34-byte native block flagged UnsafeValueType; only its first eight bytes have a field.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 34), NativeCppClass, MiscellaneousBits(65), DebugInfoInPDB, UnsafeValueType]
internal struct NativeBlock34
{
	private long data;
}
