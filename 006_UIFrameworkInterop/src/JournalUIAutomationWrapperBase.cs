/*
 * Opaque 8-byte native C++ value, held entirely in one 64-bit field, nothing else exposed.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64), StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct JournalUIAutomationWrapperBase
{
	private long data;
}
