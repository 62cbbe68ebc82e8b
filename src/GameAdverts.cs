/*
 * Shows a rewarded video ad after a set number of player deaths by counting down a persisted retry
 * counter. The counter is reset to a larger count when the ad is watched to the end and to a
 * smaller one when it is skipped or fails.
 */
using UnityEngine;

using UnityEngine.Advertisements;

public class GameAdverts : MonoBehaviour 
{
	private const string PLAYER_PREF_ATTEMPTS = "PlayerAttempts";

	public Player Player;

	private int playerRetries;
	public int AttemptsBeforeAdvertShown = 3;
	public int AttemptsAfterAdvertWatched = 5;
	public string GooglePlayStoreAppId = "YOUR_GAME_ID";

	void Awake()
	{
		Advertisement.Initialize (GooglePlayStoreAppId);

		// With no saved key the counter starts at AttemptsBeforeAdvertShown, and a saved value
		// above AttemptsAfterAdvertWatched is pulled back to it.
		playerRetries = PlayerPrefs.GetInt(PLAYER_PREF_ATTEMPTS, AttemptsBeforeAdvertShown);

		if(playerRetries > AttemptsAfterAdvertWatched)
			playerRetries = AttemptsBeforeAdvertShown;

		Player.Died += onPlayerDied;
	}

	void onPlayerDied(DeathReason deathReason)
	{
		// With the defaults, a fresh install shows the ad on the third death; the counter is saved
		// after every death.
		if((--playerRetries) <= 0)
		{
			// time to try and show an ad!
			showAd();
		}

		PlayerPrefs.SetInt(PLAYER_PREF_ATTEMPTS, playerRetries);
	}

	void showAd()
	{
		// set up options:
		ShowOptions options = new ShowOptions();

		options.resultCallback = onAdvertEventReceived;

		Advertisement.Show("rewardedVideo", options);
	}

	void onAdvertEventReceived(ShowResult result)
	{
		switch (result) 
		{
			case ShowResult.Finished:
				rewardPlayer();
				break;

			case ShowResult.Skipped:
			case ShowResult.Failed:
				adSkipped();
				break;
		}
	}

	void rewardPlayer()
	{
		playerRetries = AttemptsAfterAdvertWatched;

		PlayerPrefs.SetInt(PLAYER_PREF_ATTEMPTS, playerRetries);
	}

	void adSkipped()
	{
		playerRetries = AttemptsBeforeAdvertShown;

		PlayerPrefs.SetInt(PLAYER_PREF_ATTEMPTS, playerRetries);
	}

	void OnDestroy()
	{
		this.Player.Died -= onPlayerDied;
	}

}
