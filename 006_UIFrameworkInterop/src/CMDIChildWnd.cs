/*
 * Opaque 416-byte native C++ layout; its one field covers only the first eight bytes.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 416), MiscellaneousBits(64), DebugInfoInPDB, NativeCppClass]
internal struct CMDIChildWnd
{
	private long data;
}
