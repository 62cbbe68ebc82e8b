/*
 * Main-menu screen: each time it is enabled it shows the saved high score with comma grouping, and
 * a tap switches the game into playing.
 */
using UnityEngine;

public class GameMenu : MonoBehaviour {

    public Game Game;
    public NumberText HighScoreText;

	void OnEnable () {
        HighScoreText.Formatter = StringFormatter.FormatCommas;

        if (PlayerPrefs.HasKey("HighScore"))
        {
            HighScoreText.SetValue( PlayerPrefs.GetInt("HighScore",0));
        }
	
	}
	
    public void OnTapClicked ()
    {
        Game.State = GameState.Playing;
    }
}
