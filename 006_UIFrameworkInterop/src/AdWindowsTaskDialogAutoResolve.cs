/*
 * Opaque 32-byte native C++ layout, the same size as AdWindowsTaskDialog; one field covers eight
 * bytes.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 32), DebugInfoInPDB, MiscellaneousBits(64), NativeCppClass]
internal struct AdWindowsTaskDialogAutoResolve
{
	private long data;
}
