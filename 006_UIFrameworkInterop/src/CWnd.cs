/*
 * Opaque 168-byte native C++ layout; one field covers only the first eight bytes.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 168), DebugInfoInPDB, MiscellaneousBits(64), NativeCppClass]
internal struct CWnd
{
	private long data;
}
