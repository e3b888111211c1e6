/*
 * Styles one circle item in the UI. Its border Images get a color picked by an id. Its inner Image
 * becomes fully transparent once achieved. Its borders drop to half alpha when achieved.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICircleItem : MonoBehaviour
{

    [SerializeField] private GameObject Inner;
    [SerializeField] private GameObject BorderContainer;

    private Color OutColor = new Color32(132, 254, 255, 255);
    private Color MidColor = new Color32(226, 255, 133, 255);
    private Color InnerColor = new Color32(244, 197, 108, 255);

    public void SetBorderColor(int id)
    {
        var color = Color.black;
        // Ids 1, 2 and 3 select the inner, mid and outer colors. Any other id leaves the borders
        // black.
        switch (id)
        {
            case 1:
                color = InnerColor;
                break;
            case 2:
                color = MidColor;
                break;
            case 3:
                color = OutColor;
                break;
        }


        // GetComponentsInChildren also returns an Image on BorderContainer itself and skips
        // inactive children.
        Image[] borders = BorderContainer.GetComponentsInChildren<Image>();
        foreach (var border in borders)
        {
            border.GetComponent<Image>().color = color;
        }
    }

    public void SetAchieved(bool achieved)
    {
        Color color = Inner.GetComponent<Image>().color;
        // An alpha of 0 hides the inner circle completely. The RGB values are kept.
        color.a = achieved ? 0 : 1;
        Inner.GetComponent<Image>().color = color;

    }

    public void SetBorderAlpha(bool achieved)
    {
        Image[] borders = BorderContainer.GetComponentsInChildren<Image>();
        // The RGB of the first border is copied to every border, so borders with different tints
        // all end up matching it. If there is no Image, borders[0] throws.
        Color color = borders[0].GetComponent<Image>().color;
        color.a = achieved ? 0.5f : 1f;
        foreach (var border in borders)
        {
            border.GetComponent<Image>().color = color;
        }
    }
}
