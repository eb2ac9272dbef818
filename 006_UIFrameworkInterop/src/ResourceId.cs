/*
 * Opaque 16-byte native value whose Release helper hands its pointer straight to Module1.ajb.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 16), MiscellaneousBits(64), DebugInfoInPDB, NativeCppClass]
internal struct ResourceId
{
	public static unsafe void Release(ResourceId* target)
	{
		Module1.ajb(target);
	}

	private long data;
}
