/*
 * Opaque 4-byte native C++ value, held entirely in one 32-bit field.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 4), DebugInfoInPDB, MiscellaneousBits(64), NativeCppClass]
internal struct EoaType
{
	private int data;
}
