/*
 * Opaque 40-byte native C++ layout; its one field covers only the first eight bytes.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 40), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
internal struct JournalUIState
{
	private long data;
}
