using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns a tap on a button drawn in the 3D scene (reported by its OnTapEvent) into the button's click.
/// </summary>
public class OnTapEventToButton : MonoBehaviour
{
    public bool IsEnabled = true;

    void OnTap()
    {
        if (!IsEnabled)
        {
            return;
        }
        Button button = GetComponent<Button>();
        if (button.interactable)
        {
            button.onClick.Invoke();
        }
    }
}
