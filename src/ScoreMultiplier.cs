/*
 * Combo label shown while the player has followers. For each new follower count it shows x and the
 * count, grows its font, and shifts its color from GlowStartColor toward GlowEndColor. It also
 * scales the RandomizePosition2D jitter and fires the animator's Pop trigger. Start must run
 * first, since it fetches the Text, Animator and RandomizePosition2D on this object.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RandomizePosition2D))]
public class ScoreMultiplier : MonoBehaviour {
    public Game Game;
    public int MultiplierSteps = 15;
    public float InitialGlowPower = 0f;

    public Color GlowStartColor = Color.blue;
    public Color GlowEndColor = Color.red;

    public float StartFontSize = 70;
    public float EndFontSize = 140f;

    private Animator animator;
    private Text text;
    private RandomizePosition2D randPos;
    private float multiplierStep;
    private int previousTotalFollowers;

    void Start()
    {
        text = GetComponent<Text>();
        randPos = GetComponent<RandomizePosition2D>();
        multiplierStep = 1f / MultiplierSteps;
        animator = GetComponent<Animator>();
    }

    public void OnScoreChanged(int totalFollowers)
    {
        // No followers hides the text and forgets the count, so the next combo pops again.
        if (totalFollowers == 0)
        {
            text.enabled = false;
            previousTotalFollowers = 0;
            return;
        }

        // A repeated count returns early, so Pop fires only when the count changes.
        if (totalFollowers > 0 && previousTotalFollowers == totalFollowers)
            return;

        text.enabled = true;
        var mult = Mathf.Min(1f, totalFollowers * multiplierStep);
        
        text.text = "x" + totalFollowers;
        // mult is the count over MultiplierSteps, capped at 1; with 15 steps, 5 followers give
        // about 0.33 and font size 93, and 15 or more give 140.
        text.fontSize = (int)Mathf.Lerp(StartFontSize, EndFontSize, mult);
        text.color = Color.Lerp(GlowStartColor, GlowEndColor, mult);
        
        randPos.OffsetMultiplier = mult;
        animator.SetTrigger("Pop");

        previousTotalFollowers = totalFollowers;
    }
}
