using System;
using SeekHttpUtils;
using Xunit;

namespace Tests
{
    public class SeekHelperTests
    {
        [Fact]
        public void EmptyUrlThrows()
        {
            Assert.Throws<ArgumentNullException>(() => SeekHelper.IsSeekServerAvailable(""));
        }
    }
}
