using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main page's timed-chest slots: a box tile per filled slot, an empty tile otherwise; the opening box counts down.
/// </summary>
public class UIBoxesBar : MonoBehaviour
{
    [SerializeField] private List<UIBoxItem> boxItems;
    [SerializeField] private List<GameObject> emptySlots;

    private bool subscribed;

    public void Setup(bool updatingForLanguage)
    {
        BoxesManager boxesManager = Manager<BoxesManager>.Instance;
        if (!subscribed)
        {
            boxesManager.OnTimedBoxStateChanged += OnTimedBoxStateChanged;
            subscribed = true;
        }
        for (int i = 0; i < boxItems.Count; i++)
        {
            TimedBox slot = i < boxesManager.TimedBoxesSlots.Count ? boxesManager.TimedBoxesSlots[i] : null;
            boxItems[i].gameObject.SetActive(slot != null);
            if (i < emptySlots.Count)
            {
                emptySlots[i].SetActive(slot == null);
            }
            boxItems[i].Setup(slot, updatingForLanguage);
        }
    }

    public void OnClose()
    {
        if (subscribed)
        {
            Manager<BoxesManager>.Instance.OnTimedBoxStateChanged -= OnTimedBoxStateChanged;
            subscribed = false;
        }
    }

    private void OnTimedBoxStateChanged(object sender, EventArgs e)
    {
        Setup(true);
    }

    void Update()
    {
        if (!Manager<BoxesManager>.Instance.IsThereTimedBoxOpening())
        {
            return;
        }
        List<TimedBox> slots = Manager<BoxesManager>.Instance.TimedBoxesSlots;
        for (int i = 0; i < boxItems.Count && i < slots.Count; i++)
        {
            if (slots[i] != null && slots[i].state == TimedBox.TimedBoxState.waiting)
            {
                boxItems[i].UpdateTextOnOpening();
            }
        }
    }
}
