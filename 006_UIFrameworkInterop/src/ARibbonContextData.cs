/*
 * Opaque 72-byte native C++ layout; its one field covers only the first eight bytes.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 72), DebugInfoInPDB, NativeCppClass, MiscellaneousBits(64)]
internal struct ARibbonContextData
{
	private long data;
}
