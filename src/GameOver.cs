/*
 * Game-over screen: each time it is enabled it fills its fields from the Game's final score, best
 * combo and play time, plus the saved high score. It also shows a message picked from the player's
 * death reason, and Retry starts over by reloading the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOver : MonoBehaviour {

    public Game Game;
    public NumberText CurrentScoreText;
    public NumberText HighScoreText;
    public Text DeathReasonTxt;
    public NumberText BestComboTxt;
    public NumberText GameTimeTxt;

	void OnEnable ()
    {
        CurrentScoreText.Formatter = StringFormatter.FormatCommas;
        GameTimeTxt.Formatter = StringFormatter.FormatTime;
        HighScoreText.Formatter = StringFormatter.FormatCommas;

        CurrentScoreText.SetValue(Game.Score);
        DeathReasonTxt.text = deathReasonTxt();
        BestComboTxt.SetValue(Game.HighestCombo);
        // Play time is floored to whole seconds for the time formatter, so 75.9 seconds shows as
        // 1:15.
        GameTimeTxt.SetValue(Mathf.FloorToInt(Game.TotalGameTime));

        if (PlayerPrefs.HasKey("HighScore"))
        {
            HighScoreText.SetValue(PlayerPrefs.GetInt("HighScore"));
        }
	}

    private string deathReasonTxt()
    {
        switch (Game.Player.DeathReason)
        {
            case DeathReason.Crashed:
                return "YOU CRASHED!";
            case DeathReason.PresentsDepleted:
                return "SANTA RAN OUT OF PRESENTS!";
        }
        // Any reason outside the two cases falls back to this generic message.
        return "YOU DIED";
    }

    public void Retry()
    {
        SceneManager.LoadScene("Scene01");
    }
}
