/*
 * Draws one club stat as a bar. Setup colors the bar from the rarity data, fills it from the level
 * and shows the localized stat name. ToggleAnimation plays the upgrade animation and lights the
 * upgrade slots between the current and next level.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIClubStatBar : MonoBehaviour
{
    [SerializeField] private Image slots;
    [SerializeField] private Image background;
    [SerializeField] private Image[] upgradeSlots;
    [SerializeField] private Animation upgradeAnimation;
    [SerializeField] private UnityEngine.UI.Text tfStatName;
    [SerializeField] private UnityEngine.UI.Shadow tfStatNameEffect;
    
    public void Setup(UIClubRarityData clubData, string statName, int level, int animate = -1)
    {
        background.color = clubData.StatsPinEmptyColor;
        slots.color = clubData.StatsPinFillColor;
        for (int i = 0; i < upgradeSlots.Length; i++)
        {
            upgradeSlots[i].color = clubData.StatsPinFillColor;
        }
        // Each level fills a fifth of the bar, clamped to 0..1. For example, level 3 gives 0.6
        // filled and 0.4 background, and level 5 or more fills it fully.
        var slotsAmount = Mathf.Clamp(level * 0.2f, 0f, 1f);
        slots.fillAmount = slotsAmount;
        background.fillAmount = 1f - slotsAmount;

        tfStatName.text = LocalizationManager.Instance.GetLocaleString(statName);
        tfStatNameEffect.effectColor = clubData.TitleOutline;
    }

    public void ToggleAnimation(bool enabled, int level, int nextLevel)
    {
        upgradeAnimation.enabled = enabled;
        if (enabled)
        {
            upgradeAnimation.Play();
        }
        for (int i = 0; i < upgradeSlots.Length; i++)
        {
            // Lights only the slots from index level up to, but not including, nextLevel. For
            // example, level 2 and nextLevel 4 show slots 2 and 3. Passing false hides every slot.
            upgradeSlots[i].enabled = enabled && i >= level && i < nextLevel;
        }
    }
}
