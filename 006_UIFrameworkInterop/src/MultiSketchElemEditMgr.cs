/*
 * Opaque 72-byte native C++ layout flagged UnsafeValueType; its one field covers only eight bytes.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 72), UnsafeValueType, DebugInfoInPDB, MiscellaneousBits(64), NativeCppClass]
internal struct MultiSketchElemEditMgr
{
	private long data;
}
