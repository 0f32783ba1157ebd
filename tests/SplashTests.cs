/*
 * Checks that the splash lists the resource warnings, split at semicolons, and that its check
 * command turns the Warn setting off and back on.
 */
using System.Linq;
using RobotDiskRecovery.Properties;
using Xunit;

namespace RobotDiskRecovery.Tests
{
    public class SplashTests
    {
        [Fact]
        public void ListsTheWarningsAndItsCheckBoxTurnsThemOffAndOn()
        {
            var splash = new DCSplash();
            Assert.Equal(Resources.STR_WARNINGS.Split(';'), splash.warnings);
            Assert.True(splash.warnings.Count > 1);

            // The check command takes the box's state as text, and the test expects Warn to be its
            // inverse.
            splash.check.Execute("True");
            Assert.False(Settings.Default.Warn);
            splash.check.Execute("False");
            Assert.True(Settings.Default.Warn);
        }
    }
}
