using UnityEngine;

/// <summary>
/// The HUD. A control's hint flashes while its FlashingImage is enabled; disabling it puts the
/// hint's colours back.
/// </summary>
public class GTAUIManager : MonoBehaviour {

    public static GTAUIManager inst;

    public enum UIElement { look, move, nextWeapon, fire, jump }

    // One for each UIElement, in the enum's order.
    [SerializeField]
    private FlashingImage[] _flashingImages = new FlashingImage[0];

    private void Awake()
    {
        inst = this;
    }

    public void StartFlashingUIElement(UIElement element)
    {
        _flashingImages[(int)element].enabled = true;
    }

    public void StopFlashingUIElement(UIElement element)
    {
        _flashingImages[(int)element].enabled = false;
    }
}
