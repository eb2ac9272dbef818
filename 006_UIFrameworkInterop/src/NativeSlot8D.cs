/*
 * Opaque 8-byte native C++ value, held entirely in one 64-bit field.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[DebugInfoInPDB, NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8), MiscellaneousBits(64)]
internal struct NativeSlot8D
{
	private long data;
}
