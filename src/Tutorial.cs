/*
 * Shows a list of tutorial pages one at a time and saves progress in PlayerPrefs, so StartTutorial
 * resumes where it stopped unless reset is true. Closing a page hides the tutorial and raises
 * PageClosed, leaving the listener to call ShowNext. Passing the last page sets the Tutorial key,
 * which makes FirstRun false, and raises Complete.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public List<RectTransform> Pages;
    private int currentPageIndex;
    private float pageTime;

    public event Action PageClosed;
    public event Action Complete;

    public void StartTutorial(bool reset = false)
    {
        currentPageIndex = 0;

        if (!reset && PlayerPrefs.HasKey("TutorialPage"))
        {
            currentPageIndex = PlayerPrefs.GetInt("TutorialPage");
        }
        ShowNext();
    }

    public void ShowNext()
    {
        hideAll();

        if (currentPageIndex >= Pages.Count)
        {
            PlayerPrefs.SetInt("Tutorial", 1);
            Hide();
            if (Complete != null)
                Complete();
            return;
        }

        pageTime = Time.unscaledTime;
        gameObject.SetActive(true);
        Pages[currentPageIndex++].gameObject.SetActive(true);
        // The stored index already points past the page just shown, so after page 0 appears 1 is
        // saved, and resuming opens page 1.
        PlayerPrefs.SetInt("TutorialPage", currentPageIndex);
    }

    public void PageComplete()
    {
        // Unscaled time keeps this check independent of Time.timeScale.
        if (Time.unscaledTime - pageTime < 0.3f)
            return; //don't respond to button presses that are less then 300ms

        hideAll();
        Hide();

        if (PageClosed != null)
            PageClosed();
    }

    private void hideAll()
    {
        for (int i = 0; i < Pages.Count; i++)
        {
            Pages[i].gameObject.SetActive(false);
        }
    }

    public void Hide ()
    {
        gameObject.SetActive(false);
    }

    public bool FirstRun
    {
        get
        {
            return !PlayerPrefs.HasKey("Tutorial");
        }
    }
}
