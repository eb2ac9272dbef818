/*
 * Opaque 8-byte native value; CopyFrom duplicates it bit for bit through pointers, and Dispose
 * does nothing.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8), MiscellaneousBits(64), NativeCppClass, DebugInfoInPDB]
internal struct ACommand
{
	public static unsafe void CopyFrom(ACommand* destination, ACommand* source)
	{
		*destination = *source;
	}

	public static unsafe void Dispose(ACommand* target)
	{
	}

	private long data;
}
