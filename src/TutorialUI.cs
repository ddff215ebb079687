/*
 * Tutorial HUD reached through a static instance; it shows a localized message and a fill image
 * for stage progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialUI : MonoBehaviour {

    static TutorialUI _instance = null;
    
    [SerializeField]
    private Text _tutorialMessage;

    [SerializeField]
    Image _progressImage;
    [SerializeField]
    Sprite _progressingSprite;
    [SerializeField]
    Sprite _doneSprite;


    public static TutorialUI Instance
    {
        get
        {
            return _instance;
        }
    }

    private void Awake()
    {
        // Only the first TutorialUI to wake becomes Instance; later ones do not replace it.
        if (_instance == null)
        {
            _instance = this;
        }

        _progressImage.fillAmount = 0;
    }

    public void SetMessage(string message)
    {
        // The message passes through XLocalization.Get before it is displayed.
        _tutorialMessage.text = XLocalization.Get(message);
    }

    public void SetProgress(float amount)
    {
        if (_progressImage != null)
        {
            _progressImage.fillAmount = amount;
            // Image.fillAmount is clamped to 0..1, so progress above 1, such as 1.2, reads back as
            // 1 and shows the done sprite.
            if (_progressImage.fillAmount == 1)
            {
                _progressImage.sprite = _doneSprite;
            }
            else
            {
                _progressImage.sprite = _progressingSprite;
            }
        }
    }
}
