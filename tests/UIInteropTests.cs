/*
 * Exercises interop value types from the uiinterop alias by writing and reading their leading
 * field through pointers. An AString copy must get a new buffer holding the same text, and Release
 * must zero the released pointer; ACommand and CoreId copies must keep every byte;
 * TaskFileSource.Source must be a relative URI returned as the same instance on every read.
 */
extern alias uiinterop;
using ACommand = uiinterop::ACommand;
using AString = uiinterop::AString;
using CoreId = uiinterop::CoreId;
using ResourceId = uiinterop::ResourceId;
using TaskFileSource = uiinterop::TaskFileSource;
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace Tests
{
    public unsafe class UIInteropTests
    {
        [Fact]
        public void AStringCopiesThroughTheHostAndReleases()
        {
            AString source, copy;
            *(IntPtr*)&source = Marshal.StringToHGlobalUni("Walls and doors");
            AString.CopyFrom(&copy, &source);
            // Different pointers show that the copy allocated its own buffer instead of sharing
            // the source's.
            Assert.NotEqual(*(IntPtr*)&source, *(IntPtr*)&copy);
            Assert.Equal("Walls and doors", Marshal.PtrToStringUni(*(IntPtr*)&copy));
            AString.Release(&copy);
            Assert.Equal(IntPtr.Zero, *(IntPtr*)&copy);
            AString.Release(&source);

            ResourceId id;
            *(IntPtr*)&id = Marshal.AllocHGlobal(4);
            ResourceId.Release(&id);
            Assert.Equal(IntPtr.Zero, *(IntPtr*)&id);
        }

        [Fact]
        public void CommandAndCoreIdCopyBitwise()
        {
            ACommand command, commandCopy;
            *(long*)&command = 0x1122334455667788;
            ACommand.CopyFrom(&commandCopy, &command);
            Assert.Equal(0x1122334455667788, *(long*)&commandCopy);

            CoreId id, idCopy;
            *(int*)&id = 42;
            CoreId.CopyFrom(&idCopy, &id);
            Assert.Equal(42, *(int*)&idCopy);
        }

        [Fact]
        public void TaskFileSourceIsTheRelativePackUri()
        {
            Assert.False(TaskFileSource.Source.IsAbsoluteUri);
            Assert.Equal("/UIFramework;component/ExternalXAML/TaskFiles.xaml", TaskFileSource.Source.OriginalString);
            Assert.Same(TaskFileSource.Source, TaskFileSource.Source);
        }
    }
}
