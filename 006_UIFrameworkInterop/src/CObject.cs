/*
 * Opaque 8-byte native C++ value, held entirely in one 64-bit field.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8), MiscellaneousBits(64), DebugInfoInPDB, NativeCppClass]
internal struct CObject
{
	private long data;
}
