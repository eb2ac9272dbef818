/*
 * Opaque 96-byte native C++ layout; its one field covers only the first eight bytes.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 96), DebugInfoInPDB, NativeCppClass, MiscellaneousBits(64)]
internal struct ARuntimeClass
{
	private long data;
}
