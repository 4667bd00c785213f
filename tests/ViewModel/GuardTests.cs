using System;
using Renmevik.Common;
using Xunit;

namespace Renmevik.Tests.ViewModel
{
    /// <summary>
    /// Guard hands good arguments back and refuses the others with the argument's name.
    /// </summary>
    public class GuardTests
    {
        [Fact]
        public void GoodArgumentsAreHandedBack()
        {
            object media = "media";
            Assert.Same(media, Guard.ArgumentNull("Media", media));
            Assert.Same(media, Guard.ArgumentNullOrWrongType<string>("Media", media));
            Assert.Equal("file", Guard.ArgumentNullOrEmpty("serializationFile", "file"));
        }

        [Fact]
        public void BadArgumentsAreRefused()
        {
            Assert.Equal("Media", Assert.Throws<ArgumentNullException>(() => Guard.ArgumentNull<object>("Media", null)).ParamName);
            Assert.Equal("Media", Assert.Throws<ArgumentException>(() => Guard.ArgumentNullOrWrongType<string>("Media", 3)).ParamName);
            Assert.Throws<ArgumentNullException>(() => Guard.ArgumentNullOrWrongType<string>("Media", null));
            Assert.Throws<ArgumentException>(() => Guard.ArgumentNullOrEmpty("serializationFile", string.Empty));
        }
    }
}
