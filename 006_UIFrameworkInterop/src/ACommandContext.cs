/*
 * Opaque 80-byte native C++ layout; its one field covers only the first eight bytes.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 80), DebugInfoInPDB, MiscellaneousBits(64), NativeCppClass]
internal struct ACommandContext
{
	private long data;
}
