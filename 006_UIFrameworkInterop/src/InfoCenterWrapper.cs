/*
 * Opaque 24-byte native C++ layout; its one field covers only the first eight bytes.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass, MiscellaneousBits(64), DebugInfoInPDB]
internal struct InfoCenterWrapper
{
	private long data;
}
