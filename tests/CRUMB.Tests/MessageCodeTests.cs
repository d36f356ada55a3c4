using CRUMBWPF;
using Xunit;

namespace CRUMB.Tests
{
    public class MessageCodeTests
    {
        // The engine reads these two requests from OpenDesignDialog by these numbers, so the
        // names must keep them.
        [Fact]
        public void OpenDesignDialogNumbersAreNewDesignAndOpenFile()
        {
            Assert.Equal(0, (int)MessageCode.NEWDESIGN);
            Assert.Equal(2, (int)MessageCode.OPENFILE);
        }
    }
}
