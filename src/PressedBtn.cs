/*
 * Scales a button's first child icon up to 1.2 while the pointer is over it or pressed on it, and
 * back to 1 when the pointer leaves. ColorChangedEvent is a serializable UnityEvent carrying a
 * Color.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using System;

[Serializable]
public class ColorChangedEvent : UnityEngine.Events.UnityEvent<Color>
{
}

public class PressedBtn : MonoBehaviour, IPointerDownHandler,
    IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{

    private Button btn;
    private Transform myIcon;

    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        // A button with no children keeps myIcon null, and both scale methods then do nothing.
        if (transform.childCount > 0)
        {
            myIcon = transform.GetChild(0);
        }
    }

    public void OnClick()
    {
        if (myIcon != null)
        {
            // Restores the icon's normal scale; OnPointerExit calls it here.
            myIcon.localScale = Vector3.one;
        }
    }

    public void OnPressed()
    {
        if (myIcon != null)
        {
            // Enlarges the icon by 20 percent; pointer enter and pointer down both trigger it.
            myIcon.localScale = Vector3.one * 1.2f;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnPressed();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        OnPressed();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        OnClick();
    }
}
