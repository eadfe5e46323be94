using Xunit;
namespace Game.Tests
{
    public class SmokeTest : GameTest
    {
        [Fact]
        public void Boots()
        {
            Start();
            Assert.True(match.isTutorial);
            StartAfterTutorial();
            Assert.True(Shown("MainMenuPanel"));
        }
    }
}
