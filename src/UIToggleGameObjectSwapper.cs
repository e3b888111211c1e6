using UnityEngine;

/// <summary>
/// A check box drawn by swapping an "on" and an "off" object.
/// </summary>
public class UIToggleGameObjectSwapper : MonoBehaviour
{
    [SerializeField] private GameObject onGo;
    [SerializeField] private GameObject offGo;

    private bool isOn;

    public bool IsOn
    {
        get { return isOn; }
        set
        {
            isOn = value;
            onGo.SetActive(value);
            offGo.SetActive(!value);
        }
    }

    public void SetToggle(bool value)
    {
        IsOn = value;
    }

    public void OnToggleClick()
    {
        IsOn = !isOn;
    }
}
