using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartOpensTheFrontEndAtTheMainMenu()
	{
		Play.Start();
		Assert.Equal(GameStateManager.GAME_STATE.FE, GameStateManager.instance.gameState);
		Assert.Equal(UIFE.SCREEN.MAIN_MENU, UIFE.currentScreen);
		Assert.NotNull(UIFE.instance);
		Assert.Equal(500, SaveLoadManager.instance.currency);
		Assert.Empty(Engine.Exceptions);
	}
}
