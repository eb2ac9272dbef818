/*
 * Opaque 680-byte native C++ layout; its one field covers only the first eight bytes.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 680), NativeCppClass, MiscellaneousBits(64), DebugInfoInPDB]
internal struct DynamicLabelDlgBar
{
	private long data;
}
