/*
 * Opaque 20-byte native block; its one 32-bit field covers only the first four bytes.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 20), NativeCppClass, DebugInfoInPDB, MiscellaneousBits(65)]
internal struct NativeBlock20
{
	private int data;
}
