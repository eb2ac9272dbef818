/*
 * Opaque 8-byte native C++ value, held entirely in one 64-bit field.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[MiscellaneousBits(64), DebugInfoInPDB, NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct InfoCenterWrapperBase
{
	private long data;
}
