/*
 * Unlocks an achievement by id, but only while the player is signed in.
 */
using Prime31;

public static class GameServicesHelper
{
	public static void UnlockAchievements (string achievementId)
	{
		if (PlayGameServices.isSignedIn ())
			PlayGameServices.unlockAchievement (achievementId);
	}
}
