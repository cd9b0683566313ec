using Xunit;

namespace _817_WPF.Tests
{
    [Collection("D")]
    public class ToolsTests
    {
        [Fact]
        public void CtrlDecSep_ReplacesTheFirstSeparatorByTheChosenOne()
        {
            string alt = Tools.Cfg.DecSep;
            try
            {
                Tools.Cfg.DecSep = ",";
                Assert.Equal("1,5", Tools.Cfg.CtrlDecSep("1.5"));
                Assert.Equal("1,2.3", Tools.Cfg.CtrlDecSep("1.2.3"));
                Tools.Cfg.DecSep = ".";
                Assert.Equal("1.5", Tools.Cfg.CtrlDecSep("1,5"));
            }
            finally { Tools.Cfg.DecSep = alt; }
        }
    }
}
