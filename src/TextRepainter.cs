/*
 * Recolors UI Text components when Repaint is chosen from this component's context menu.
 * ReplaceText collects the root objects of every loaded scene plus the two prefab lists, and hands
 * each one to RepaintTexts, which gathers Text components from the hierarchy. For each text,
 * ChangeColor climbs the RectTransform ancestors until it reaches one whose rect fully contains
 * the text and which carries an enabled Image. If that Image's sprite name is in
 * _spritePanelNames, the text gets _textColor; otherwise the text is left unchanged. Texts under
 * _alwaysRepaintPrefabList are set to _textColor first, whatever their panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TextRepainter : MonoBehaviour
{
    [SerializeField]
    private Color _textColor = new Color(1, 1, 1, 1);
    [SerializeField]
    private List<GameObject> _prefabPanelList = new List<GameObject>();
    [SerializeField]
    private List<GameObject> _alwaysRepaintPrefabList = new List<GameObject>();
    [SerializeField]
    private List<string> _spritePanelNames = new List<string>(); // имя спрайта
    // Use this for initialization
    void Start ()
    {


	}
	
	void Update ()
    {
		
	}

    [ContextMenu("Repaint")]
    void ReplaceText()
    {
        List<GameObject> rootObjects = new List<GameObject>();
        for (int i = 0; i < SceneManager.sceneCount; ++i)
        {
            GameObject[] objectsArr = SceneManager.GetSceneAt(i).GetRootGameObjects();
            foreach (var item in objectsArr)
            {
                rootObjects.Add(item);
            }
        }
        foreach (var obj in rootObjects)
        {
            RepaintTexts(obj.transform);
        }
        foreach (var prefab in _prefabPanelList)
        {
            RepaintTexts(prefab.transform);
        }
        foreach (GameObject prefab in _alwaysRepaintPrefabList)
        {
            RepaintTexts(prefab.transform, true);
        }
    }

    /// <summary>
    /// The first test covers rects with positive width and height. The second compares the min and
    /// max of each edge pair, so rects with negative size also work; for example, xMin 10 and xMax
    /// −10 is treated as spanning −10 to 10.
    /// </summary>
    bool Contain(Rect rectContains, Rect rectContained)
    {
        if (rectContains.xMin <= rectContained.xMin
            && rectContains.yMin <= rectContained.yMin
            && rectContains.xMax >= rectContained.xMax
            && rectContains.yMax >= rectContained.yMax)
        {
            return true;
        }
        else if (Mathf.Min(rectContains.xMin, rectContains.xMax) <= Mathf.Min(rectContained.xMin, rectContained.xMax)
            && Mathf.Min(rectContains.yMin, rectContains.yMax) <= Mathf.Min(rectContained.yMin, rectContained.yMax)
            && Mathf.Max(rectContains.xMin, rectContains.xMax) >= Mathf.Max(rectContained.xMin, rectContained.xMax)
            && Mathf.Max(rectContains.yMin, rectContains.yMax) >= Mathf.Max(rectContained.yMin, rectContained.yMax))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    void ChangeColor(Text text, RectTransform parent)
    {
        if (parent != null)
        {
            // получаем координаты относительно parent
            Vector2 textPos = new Vector2();
            RectTransform toCalcPos = text.rectTransform;
            // Sums localPosition from the text up to, but not including, parent, which gives the
            // text pivot in parent space with rotation and scale ignored.
            do
            {
                textPos += new Vector2(toCalcPos.localPosition.x, toCalcPos.localPosition.y);
                toCalcPos = toCalcPos.parent.GetComponent<RectTransform>();

            } while (toCalcPos != parent);
            
            Rect parentRect = parent.rect;

            // rect is relative to the pivot, so shifting it by textPos puts it in parent-local
            // space, where parent.rect also lives. For example, a pivot at (10,5) with rect xMin
            // −50, yMin −15, size 100×30 gives x from −40 to 60 and y from −10 to 20.
            Rect textRect = new Rect(text.rectTransform.rect.xMin + textPos.x, text.rectTransform.rect.yMin + textPos.y, 
                text.rectTransform.rect.width, text.rectTransform.rect.height);

            bool bTextIsInParent = Contain(parentRect, textRect);

            if (bTextIsInParent)
            {
                if (parent.GetComponent<Image>() != null && parent.GetComponent<Image>().enabled)
                {
                    if (parent.GetComponent<Image>().sprite != null && IsInNamelist(parent.GetComponent<Image>().sprite.name))
                    {
                        text.color = _textColor;
                    }
                    else
                    {

                        // An enabled Image whose sprite is not listed stops the search, so panels
                        // further up are never checked.
                        return;
                    }
                }
                else
                {
                    // A contained parent without an enabled Image is treated as transparent, and
                    // the search moves one level up. It ends when a parent is null.
                    ChangeColor(text, (RectTransform)parent.parent);
                }
            }
            else
            {
                ChangeColor(text, (RectTransform)parent.parent);
            }
        }
    }

    void RepaintTexts(Transform trns, bool alwaysRepaint = false)
    {
        List<Text> textsList = FindAllComponents<Text>(trns);

        foreach (var text in textsList)
        {
            if (alwaysRepaint)
            {
                text.color = _textColor;
            }
            RectTransform parent = (RectTransform)(text.rectTransform.parent);
            ChangeColor(text, parent);
        }
    }

    /// <summary>
    /// Recursive depth-first walk that adds this transform's component, each child's component, and
    /// the results of recursing into each child.
    /// </summary>
    List<T> FindAllComponents<T>(Transform trns)
    {
        List<T> componentsList = new List<T>();

        if (trns.GetComponent<T>() != null)
        {
            componentsList.Add(trns.GetComponent<T>());
        }
        for (int i = 0; i < trns.childCount; ++i)
        {
            Transform child = trns.GetChild(i);
            if (child.GetComponent<T>() != null)
            {
                componentsList.Add(child.GetComponent<T>());
            }

            List<T> childComponents = FindAllComponents<T>(child);
            foreach (var item in childComponents)
            {
                componentsList.Add(item);
            }

        }
        return componentsList;
    }

    bool IsInNamelist(string name)
    {
        // List.Find returns null when no entry matches. The match is exact and case-sensitive.
        if (_spritePanelNames.Find(x => x == name) != null)
        {
            return true;
        }
        return false;
    }
}
