/*
 * Opaque 80-byte native C++ layout; its one field covers only the first eight bytes.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[DebugInfoInPDB, NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 80), MiscellaneousBits(64)]
internal struct ShortcutsFileIO
{
	private long data;
}
