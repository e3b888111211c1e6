/*
 * Drives the look of one circle item: SetBorderColor tints every border graphic with a color
 * picked by id, and ToggleAchieved fades the inner and border canvas groups. The two methods are
 * independent.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILuckyShotCircleItem : MonoBehaviour
{
    [SerializeField]
    private Graphic[] InnerGraphics;

    [SerializeField]
    private Graphic[] BorderGraphics;

    [SerializeField]
    private CanvasGroup InnerCanvas;

    [SerializeField]
    private CanvasGroup BorderCanvas;

    private Color OutColor = (Color)new Color32(132, 254, 255, 255);
    private Color MidColor = (Color)new Color32(226, 255, 133, 255);
    private Color InnerColor = (Color)new Color32(244, 197, 108, 255);

    public void SetBorderColor(int id)
    {
        Color color;
        // Ids 1, 2 and 3 map to the inner, middle and outer colors. Any other id, including 0,
        // falls back to black.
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
            default:
                color = Color.black;
                break;
        }

        foreach (Graphic graphic in BorderGraphics)
        {
            graphic.color = color;
        }
    }

    public void ToggleAchieved(bool achieved)
    {
        // Achieved hides the inner part (alpha 0) and leaves the border half visible (0.5).
        // Otherwise both stay fully opaque.
        InnerCanvas.alpha = achieved ? 0 : 1;
        BorderCanvas.alpha = achieved ? 0.5f : 1;
    }
}
