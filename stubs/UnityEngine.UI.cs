// Stand-in for Unity's UI (UnityEngine.UI.dll): Image and Text hold their values; nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float _fillAmount = 1;
        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Max(0, Mathf.Min(1, value)); }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}
