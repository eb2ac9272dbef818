/*
 * Opaque 32-byte native C++ layout; its one field covers only the first eight bytes.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 32), DebugInfoInPDB, MiscellaneousBits(64), NativeCppClass]
internal struct AdWindowsTaskDialog
{
	private long data;
}
