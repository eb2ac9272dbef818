/*
 * Opaque 48-byte native C++ layout; its one field covers only the first eight bytes.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 48), DebugInfoInPDB, MiscellaneousBits(65), NativeCppClass]
internal struct CRuntimeClass
{
	private long data;
}
