/*
 * Swaps an Image's sprite between two assigned sprites whenever Enabled is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : MonoBehaviour
{
    public Image Image;
    public Sprite EnabledSprite;
    public Sprite DisabledSprite;

    /// <summary>
    /// Starts true, but the sprite only changes once Enabled is first assigned.
    /// </summary>
    private bool _enabled = true;

    public bool Enabled
    {
        get { return _enabled; }
        set
        {
            _enabled = value;
            Image.sprite = _enabled ? EnabledSprite : DisabledSprite;
        }
    }
}
