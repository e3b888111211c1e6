/*
 * Debug UI object that only declares a Text field for frame rate.
 */
using UnityEngine.UI;

public class UIFpsCounter : UIDebugObject
{
    private Text fpsText;
}
