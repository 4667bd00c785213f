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
            Assert.Equal(12L, Guard.ArgumentInvalid("ChannelId", 12L, -1));
            Assert.Equal("file", Guard.ArgumentNullOrEmpty("serializationFile", "file"));
            Guard.ThrowExceptionIf<InvalidOperationException>(false, "no settings");
        }

        [Fact]
        public void BadArgumentsAreRefused()
        {
            Assert.Equal("Media", Assert.Throws<ArgumentNullException>(() => Guard.ArgumentNull<object>("Media", null)).ParamName);
            Assert.Equal("Media", Assert.Throws<ArgumentException>(() => Guard.ArgumentNullOrWrongType<string>("Media", 3)).ParamName);
            Assert.Throws<ArgumentNullException>(() => Guard.ArgumentNullOrWrongType<string>("Media", null));
            Assert.Equal("ChannelId", Assert.Throws<ArgumentException>(() => Guard.ArgumentInvalid("ChannelId", -1L, -1)).ParamName);
            Assert.Throws<ArgumentException>(() => Guard.ArgumentNullOrEmpty("serializationFile", string.Empty));
            Assert.Equal("no settings", Assert.Throws<InvalidOperationException>(() => Guard.ThrowExceptionIf<InvalidOperationException>(true, "no settings")).Message);
        }
    }
}
