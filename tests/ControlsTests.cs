using EInstaller.Controls;
using Xunit;

namespace Installer.Tests
{
    public class ControlsTests
    {
        [Fact]
        public void PropertyChoice_ReportsThePickWithItsValue()
        {
            PropertyChoice Choice = new PropertyChoice();
            Choice.Sort = true;
            Choice.Choice = new[] { "French", "English" };
            object Picked = null;
            Choice.OnChanged += Value => Picked = Value;

            Choice.Value = "French";

            // OnChanged passes the chosen item itself, here the string, not its position after
            // sorting.
            Assert.Equal("French", Picked);
            Assert.Equal("French", Choice.Value);
        }
    }
}
