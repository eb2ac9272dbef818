/*
 * Opaque 40-byte native C++ layout flagged UnsafeValueType; one field covers eight bytes.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 40), UnsafeValueType, MiscellaneousBits(64), NativeCppClass, DebugInfoInPDB]
internal struct EditModeMgr
{
	private long data;
}
