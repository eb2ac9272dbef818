/*
 * Opaque 56-byte native C++ layout; its one field covers only the first eight bytes.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[MiscellaneousBits(64), NativeCppClass, DebugInfoInPDB, StructLayout(LayoutKind.Sequential, Size = 56)]
internal struct ManageKeyboardShortcuts
{
	private long data;
}
