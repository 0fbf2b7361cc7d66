using PRINENOR.FX.Core.Config;
using Xunit;

namespace PRINENOR.Tests
{
    public class ProbeTests
    {
        [Fact]
        public void ConfigIsRead()
        {
            WebContext.Use();
            Assert.Contains("127.0.0.1", DBConfig.ConnectionString);
        }
    }
}
