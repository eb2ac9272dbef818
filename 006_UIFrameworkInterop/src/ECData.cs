/*
 * Opaque 24-byte native C++ layout; one field covers only the first eight bytes.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 24), DebugInfoInPDB, MiscellaneousBits(64), NativeCppClass]
internal struct ECData
{
	private long data;
}
