using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Module and macro names handed to native code: a module count and a pointer to the modules,
/// each a UTF-16 name, a macro count and a pointer to its UTF-16 macro names.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass, MiscellaneousBits(64), DebugInfoInPDB]
public struct VSTAHookupData
{
	private long data;
}

/// <summary>
/// Four-byte status of a name check, written as a UserInputStatusInt.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass, MiscellaneousBits(64), DebugInfoInPDB]
public struct UserInputStatus
{
	private int data;
}

public enum UserInputStatusInt
{
	NOERROR = 0,
	FILENAMETOOLONG = 1,
	INVALIDIDENTIFIER = 2,
	MODULENAMEEXISTED = 3,
	MACRONAMEEXISTED = 4,
}

public enum APIVSTAAppSecurity
{
	APIVSTAAppSecurityLowest = 0,
	APIVSTAAppSecurityLow = 1,
}

/// <summary>
/// Opaque native document.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass, MiscellaneousBits(64), DebugInfoInPDB]
public struct ADocument
{
	private long data;
}

/// <summary>
/// Opaque native element that stores a document's macros.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass, MiscellaneousBits(64), DebugInfoInPDB]
public struct APIVSTAMacroElem
{
	private long data;
}

/// <summary>
/// Opaque native view document.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass, MiscellaneousBits(64), DebugInfoInPDB]
public struct MFCDoc
{
	private long data;
}

/// <summary>
/// Opaque native options.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass, MiscellaneousBits(64), DebugInfoInPDB]
public struct Options
{
	private long data;
}

/// <summary>
/// Opaque native container that collects the hookups' data.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass, MiscellaneousBits(64), DebugInfoInPDB]
public struct ValueBox
{
	private long data;
}

namespace Localization
{
}

namespace crs
{
}
