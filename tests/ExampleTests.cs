using Xunit;

/// <summary>The example presses only what the scene shows and enables.</summary>
public class ExampleTests : GameTest
{
	[Fact]
	public void TapsWaitForTheirButtonOrPopup()
	{
		Balance = 700;
		Commands.Run("load ChapterSelect");
		Commands.Run("tap ChapterSelect.UnlockButton");
		Commands.Run("tap ChapterSelect.UnlockNowUnlocked");
		Assert.Equal(700, Balance);
		Commands.Run("tap ChapterSelect.CheckForFreeDriveLock");
		Commands.Run("tap ChapterSelect.UnlockButton");
		Assert.Equal(400, Balance);

		// Level 7 with only level 1 unlocked: Next is shown but not enabled.
		PlayLevel(7);
		Commands.Run("load GameOver");
		Commands.Run("tap GameOver.OpenNextLevel");
		Assert.Equal(new[] { "GameOver" }, LoadedScenes);

		// No car bought and no Twin Cities offer on this interim screen.
		PlayLevel(5);
		Commands.Run("load InterimScreen");
		Commands.Run("tap InterimScreen.DriveIAP");
		Commands.Run("tap InterimScreen.OpenFreeRoam");
		Assert.Equal(new[] { "InterimScreen" }, LoadedScenes);
		Assert.Equal(400, Balance);
	}
}
