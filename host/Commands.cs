/*
 * Turns each typed line into a game action: wait and hold advance Engine frames for a number of
 * seconds, tap and hold wrap frames between a pointer down and a pointer up on the tap area, click
 * calls a button's handler only while its panel is showing, and show prints what is visible plus
 * the bird's body. Run is called once per input line and returns false only for quit. An empty or
 * all-whitespace line does nothing, and an unknown first word prints Help. Every action reads its
 * objects from Scene01.Current, so the Scene01 scene must already have been built.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The typed commands of the start, one a line: what a player's finger and Unity's frames would do.
/// </summary>
public static class Commands
{
    public const string Help = "commands: wait S | tap | hold S | click play|pause|music|sound|help|page|retry | show | quit";

    /// <summary>Carries out one line; false once the line is quit.</summary>
    public static bool Run(string line)
    {
        // Splitting on spaces and tabs with empty entries dropped turns "  hold   2" into ["hold",
        // "2"]; any words after the second are ignored.
        var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        switch (words[0])
        {
            case "wait":
                if (seconds(words, out float wait))
                    Engine.Run(wait);
                break;
            case "tap":
                // A tap is exactly one frame with the pointer held: down, a single Engine.Step,
                // then up.
                press(() => Engine.Step());
                break;
            case "hold":
                // When the number is bad, the usage line is printed and the pointer is never
                // pressed.
                if (seconds(words, out float hold))
                    press(() => Engine.Run(hold));
                break;
            case "click":
                // A bare "click" passes "", which matches no button and so prints Help.
                click(words.Length > 1 ? words[1] : "");
                break;
            case "show":
                show();
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine(Help);
                break;
        }
        return true;
    }

    static bool seconds(string[] words, out float value)
    {
        value = 0;
        // Accepts only a non-negative number read with the invariant culture, so "1.5" parses the
        // same on any locale; a missing second word, "abc" or "-1" all fall through to the usage
        // message, while "0" is accepted.
        if (words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value) && value >= 0)
            return true;
        Console.WriteLine(words[0] + " takes a number of seconds, such as: " + words[0] + " 1.5");
        return false;
    }

    /// <summary>A pointer down on the tap area, then the given frames, then the pointer up.</summary>
    static void press(Action during)
    {
        var input = Scene01.Current.Input;
        // The tap area is a child of the gameplay panel, so while the menu or game-over panel is
        // showing it is inactive in the hierarchy and no pointer events are sent.
        if (!input.gameObject.activeInHierarchy)
        {
            Console.WriteLine("nothing to tap: the game is not being played");
            return;
        }
        input.OnPointerDown(new PointerEventData());
        during();
        input.OnPointerUp(new PointerEventData());
    }

    /// <summary>A button's method, only while the panel it is on is visible.</summary>
    static void click(string name)
    {
        var scene = Scene01.Current;
        // Built on each click so the entries bind to the components of the scene that is current
        // at that moment; each pairs the panel whose visibility gates the click with the handler
        // to call.
        var buttons = new Dictionary<string, (Component panel, Action action)>
        {
            { "play", (scene.Menu, scene.Menu.OnTapClicked) },
            { "pause", (scene.GamePlay, scene.GamePlay.OnPauseClicked) },
            { "music", (scene.GamePlay, scene.GamePlay.OnMusicBtnClicked) },
            { "sound", (scene.GamePlay, scene.GamePlay.OnSoundFxBtnClicked) },
            { "help", (scene.GamePlay, scene.GamePlay.OnHelpClicked) },
            { "page", (scene.Tutorial, scene.Tutorial.PageComplete) },
            { "retry", (scene.GameOver, scene.GameOver.Retry) },
        };
        // An unknown name prints Help; a known button whose panel is inactive in the hierarchy is
        // refused, e.g. "click retry" during play.
        if (!buttons.TryGetValue(name, out var button))
            Console.WriteLine(Help);
        else if (!button.panel.gameObject.activeInHierarchy)
            Console.WriteLine("no " + name + " button on the screen now");
        else
            button.action();
    }

    /// <summary>Every visible text and image, then the bird.</summary>
    static void show()
    {
        // Follows Engine.Objects order, skipping inactive objects and disabled components; one
        // object can print both a text line and an image line.
        foreach (var go in Engine.Objects)
        {
            if (!go.activeInHierarchy)
                continue;
            var text = go.GetComponent<Text>();
            if (text != null && text.enabled)
                Console.WriteLine(go.name + ": \"" + text.text + "\"");
            var image = go.GetComponent<Image>();
            // An image with no sprite prints only its fill; the fill is shown with two decimals,
            // e.g. 0.5 prints "fill 0.50".
            if (image != null && image.enabled)
                Console.WriteLine(go.name + ": " + (image.sprite == null ? "" : image.sprite.name + " ") + "fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        }
        // The bird's body is printed even when no panel is showing.
        var body = Scene01.Current.Player.Rigidbody2d;
        Console.WriteLine("bird: position " + body.transform.position + ", velocity " + body.velocity);
    }
}
