using Xunit;
namespace OBVANIA.Net.Tester.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Builds() { Assert.NotNull(new TestSuiteManager()); }
    }
}
