using CRUMBWPF;
using Xunit;

namespace CRUMB.Tests
{
    public class MessageCodeTests
    {
        // OpenDesignDialog sends bare numbers for these two requests; MainWindow and the engine
        // send and read them by name.
        [Fact]
        public void OpenDesignDialogNumbersAreNewDesignAndOpenFile()
        {
            Assert.Equal(0, (int)MessageCode.NEWDESIGN);
            Assert.Equal(2, (int)MessageCode.OPENFILE);
        }
    }
}
