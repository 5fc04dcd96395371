/*
 * Starting the game must open the main menu and play the menu music.
 */
using DaltaZo;
using RenneVan;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TheStartOpensTheMainMenuWithItsMusic()
    {
        StartGame();

        Assert.NotNull(Window<MainMenuWindow>(WindowID.ID.MainMenuWindow));
        Assert.True(AudioManager.Instance.IsPlaying(AudioID_Global.mu_menu));
    }
}
