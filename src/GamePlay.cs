/*
 * In-game HUD controller: it copies the Game's score, the flap energy and the present capacity
 * into text and bars, toggles music and sound through the AudioManager, pauses, and reopens the
 * tutorial. It also runs a one-time chain of control hints. Tap-to-flap shows at start and leaves
 * on the player's first interaction; hold-to-dive appears a second later. When flying ends,
 * release-to-fly shows for half a second. Each handler removes itself from its player event, so
 * each hint appears once.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlay : MonoBehaviour {

    public Game Game;
    public Player Player;

    public NumberText ScoreTxt;
    public AudioManager AudioManager;
    public ProgressBar FlapBar;
    public ProgressBar PresentCapacityBar;
    public ScoreMultiplier ScoreMultiplier;
    public ToggleButton SFXBtn;
    public ToggleButton MusicBtn;

    public float TimeBetweenTutorialPages = 3f;
    public Tutorial Tutorial;
    [Header("Messaging")]
    public RectTransform TapToFlap;
    public RectTransform HoldToDive;
    public RectTransform ReleaseToFly;
    
    // Use this for initialization
    void Awake ()
    {
        Player.Interacted += onPlayerInteracted;
        Tutorial.PageClosed += onTutorialPageClosed;

        ScoreTxt.Formatter = StringFormatter.FormatCommas;
        Game.ScoreChanged += ScoreChanged;
        TapToFlap.gameObject.SetActive(true);
        HoldToDive.gameObject.SetActive(false);
        ReleaseToFly.gameObject.SetActive(false);
    }

    void onPlayerInteracted()
    {
        Player.Interacted -= onPlayerInteracted;
        TapToFlap.gameObject.SetActive(false);
        // Invoke finds the method by its name string, so renaming showDive or hideFly silently
        // stops the hint chain.
        Invoke("showDive", 1f);
    }

    void showDive()
    {
        Player.FlyingEnded += onPlayerFlyingEnded;
        HoldToDive.gameObject.SetActive(true);
    }

    private void onPlayerFlyingEnded()
    {
        HoldToDive.gameObject.SetActive(false);
        ReleaseToFly.gameObject.SetActive(true);

        Player.FlyingEnded -= onPlayerFlyingEnded;
        Invoke("hideFly", 0.5f);
    }

    private void hideFly()
    {
        ReleaseToFly.gameObject.SetActive(false);
    }

    void Start()
    {
        MusicBtn.Enabled = AudioManager.MusicEnabled;
        SFXBtn.Enabled = AudioManager.SFXEnabled;
    }

    void ScoreChanged()
    {
        ScoreTxt.SetValue(Game.Score);
        // The follower count goes to the multiplier label on every score change; the label itself
        // ignores repeats of the same count.
        ScoreMultiplier.OnScoreChanged(Player.Follower.TotalFollowers);
    }

    public void OnMusicBtnClicked ()
    {
        AudioManager.MusicEnabled = !AudioManager.MusicEnabled;
        MusicBtn.Enabled = AudioManager.MusicEnabled;
    }

    public void OnSoundFxBtnClicked()
    {
        AudioManager.SFXEnabled = !AudioManager.SFXEnabled;
        SFXBtn.Enabled = AudioManager.SFXEnabled;
    }

    public void OnPauseClicked()
    {
        Game.Paused = !Game.Paused;
    }

    public void OnHelpClicked()
    {
        Tutorial.StartTutorial(true);
    }

    void onTutorialPageClosed()
    {
        // After a page closes, the next one waits TimeBetweenTutorialPages seconds; ShowNext ends
        // the tutorial when no pages remain.
        Invoke("showNextTutorialPage", TimeBetweenTutorialPages);
    }

    void showNextTutorialPage()
    {
        Tutorial.ShowNext();
    }

	// Update is called once per frame
	void Update () {
        FlapBar.SetProgress(Player.FlapEnergy);
        // The float cast avoids integer division, which would give 0 rather than 0.3 for 3 of 10
        // presents.
        PresentCapacityBar.SetProgress((float)Game.SantaPresentCurrentCapacity / Game.SantaPresentMaxCapacity);
    }

    void OnDestroy ()
    {
        Game.ScoreChanged -= ScoreChanged;
        Tutorial.PageClosed -= onTutorialPageClosed;
    }
}
