/*
 * Bar image whose fill eases each frame toward a target clamped to 0 through 1, at FillSpeed times
 * frame time.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour {

    public Image Bar;
    public float TargetAmount = 0f;
    public float FillSpeed = 2f;

    public void SetProgress(float v)
    {
        TargetAmount = Mathf.Min(1f, Mathf.Max(0f, v));
    }

	void Update () {
        Bar.fillAmount = Mathf.Lerp(Bar.fillAmount, TargetAmount, FillSpeed * Time.deltaTime);
    }
}
