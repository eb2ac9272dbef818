/*
 * Opaque 4-byte native value held in one 32-bit field; CopyFrom duplicates it by plain assignment
 * through pointers.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass, MiscellaneousBits(64), DebugInfoInPDB]
internal struct CoreId
{
	public static unsafe void CopyFrom(CoreId* destination, CoreId* source)
	{
		*destination = *source;
	}

	private int data;
}
