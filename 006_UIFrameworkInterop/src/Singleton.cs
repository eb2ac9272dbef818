/*
 * Opaque 16-byte native C++ layout; its one field covers only the first eight bytes.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[DebugInfoInPDB, MiscellaneousBits(64), StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
internal struct Singleton
{
	private long data;
}
