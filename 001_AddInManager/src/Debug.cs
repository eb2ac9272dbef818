/*
 * Provides assertion methods with empty bodies, so callers' conditions and messages are evaluated
 * but never checked or reported.
 */
using System;
using System.Windows;
using System.Diagnostics;

class Debug
{
    public static void Assert(bool c) { }

    public static void Assert(bool c, String str) { }
}
