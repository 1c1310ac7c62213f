using Xunit;

namespace Gioconda.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Loads() { Assert.True(true); }
    }
}
