using Xunit;

namespace Tests
{
    public class LanvaDexTests
    {
        [Fact]
        public void Placeholder()
        {
            Assert.True(true);
        }
    }
}
