/*
 * Opaque 8-byte native C++ value, held entirely in one 64-bit field.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(64)]
internal struct AppMenuWrapperBase
{
	private long data;
}
