/*
 * Opaque 8-byte native value; CopyFrom and Release do not copy bits themselves but pass their
 * pointers to Module1.adw and Module1.ahj.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass, MiscellaneousBits(64), DebugInfoInPDB]
internal struct AString
{
	public static unsafe void CopyFrom(AString* destination, AString* source)
	{
		Module1.adw(destination, source);
	}

	public static unsafe void Release(AString* target)
	{
		Module1.ahj(target);
	}

	private long data;
}
