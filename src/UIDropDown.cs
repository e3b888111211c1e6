using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drop-down list. Tells the page it lives in about a picked item and about opening/closing
/// by the messages set in the inspector (e.g. Signal_ServersDropDownChanged / Signal_ServersDropDownOpened)
/// </summary>
public class UIDropDown : MonoBehaviour
{
    public class Item
    {
        private string text;

        public Item(string text)
        {
            this.text = text;
        }

        public string GetText()
        {
            return text;
        }
    }

    public Text tfValue;
    public GameObject listGo;
    public string valueChangedMessage;
    public string openedMessage;

    private List<Item> items = new List<Item>();
    private int currentValue = -1;
    private bool isOpen;

    public void ClearItems()
    {
        items.Clear();
        currentValue = -1;
        if (tfValue != null)
        {
            tfValue.text = string.Empty;
        }
    }

    /// <summary>
    /// Adds an item showing the text (the value is not shown)
    /// </summary>
    public void AddItem(string text, string value)
    {
        items.Add(new Item(text));
    }

    public Item GetItem(int idx)
    {
        return items[idx];
    }

    public int GetItemIdxByText(string text)
    {
        return items.FindIndex(item => item.GetText() == text);
    }

    public void SetValue(int idx)
    {
        currentValue = idx;
        if (tfValue != null)
        {
            tfValue.text = items[idx].GetText();
        }
    }

    public bool IsOpen()
    {
        return isOpen;
    }

    public void Close()
    {
        isOpen = false;
        if (listGo != null)
        {
            listGo.SetActive(false);
        }
    }

    /// <summary>
    /// The drop-down button: opens or closes the list
    /// </summary>
    public void Signal_OnDropDownClick()
    {
        isOpen = !isOpen;
        if (listGo != null)
        {
            listGo.SetActive(isOpen);
        }
        gameObject.SendMessageUpwards(openedMessage, isOpen, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// An item of the open list was picked
    /// </summary>
    public void Signal_OnItemClick(int idx)
    {
        SetValue(idx);
        gameObject.SendMessageUpwards(valueChangedMessage, idx, SendMessageOptions.DontRequireReceiver);
    }
}
