/*
 * Makes the alpha of every Image and Text under this object pulse while the component is enabled.
 * Awake collects the child graphics and snapshots their colors, FixedUpdate rewrites each alpha
 * from one shared cosine clock, and OnDisable writes the snapshot back. The graphics therefore
 * return to their original color and alpha when flashing stops.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlashingImage : MonoBehaviour {

    Image[] _subImages =  new Image[0];
    Text[] _subTexts = new Text[0];
    float _time;
    float _imageFlashingFrequency = 4.5f;

    Color[] _initialImageColors;
    Color[] _initialTextColors;

    private void Awake()
    {
        // GetComponentsInChildren skips inactive children by default, so graphics that are
        // inactive at Awake never flash.
        _subImages = GetComponentsInChildren<Image>();
        _subTexts = GetComponentsInChildren<Text>();
        _initialImageColors = new Color[_subImages.Length];
        for (int i = 0; i < _subImages.Length; ++i)
        {
            _initialImageColors[i] = _subImages[i].color;
        }
        _initialTextColors = new Color[_subTexts.Length];
        for (int i = 0; i < _subTexts.Length; ++i)
        {
            _initialTextColors[i] = _subTexts[i].color;
        }
    }

    private void FixedUpdate()
    {
        foreach (Image image in _subImages)
        {
            // The alpha is 0.5 + cos(t·4.5)/2, which swings between 0 and 1 with a period of
            // 2π/4.5, about 1.4 s of fixed time. RGB stays unchanged.
            image.color = new Vector4(image.color.r, image.color.g, image.color.b, 0.5f + (Mathf.Cos(_time * _imageFlashingFrequency) / 2));
        }
        foreach (Text text in _subTexts)
        {
            text.color = new Vector4(text.color.r, text.color.g, 
                text.color.b, 0.5f + (Mathf.Cos(_time * _imageFlashingFrequency) / 2));
        }

        // _time is never reset, so after a disable and enable the pulse resumes from its previous
        // phase.
        _time += Time.fixedDeltaTime;
    }

    private void OnDisable()
    {
        for (int i = 0; i < _subImages.Length; ++i)
        {
            _subImages[i].color = _initialImageColors[i];
        }
        for (int i = 0; i < _subTexts.Length; ++i)
        {
            _subTexts[i].color = _initialTextColors[i];
        }
    }
}
