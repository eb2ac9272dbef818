/*
 * Opaque 32-byte native C++ layout; its one field covers only the first eight bytes.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 32), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
internal struct DebugJournalUIState
{
	private long data;
}
