/*
 * Drives a card's visual effects: SetAllParticles turns every object in the inspector-assigned
 * list on or off together, while the three Set...Effect methods choose among VIP, premium and
 * plain looks by leaving one or neither of the two effect objects active.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICardItem : MonoBehaviour
{
    [SerializeField]
    private GameObject VipEffect;

    [SerializeField]
    private GameObject PremiumEffect;

    [SerializeField]
    private List<GameObject> particleSystems;

    public UICardItem()
    {
    }

    public void SetAllParticles(bool val)
    {
        foreach(GameObject item in particleSystems)
        {
            item.SetActive(val);
        }
    }

    public void SetVipEffect()
    {
        // Checks activeSelf first so SetActive is only called when the state actually changes; the
        // same pattern repeats below.
        if (!this.VipEffect.activeSelf)
        {
            this.VipEffect.SetActive(true);
        }
        if (this.PremiumEffect.activeSelf)
        {
            this.PremiumEffect.SetActive(false);
        }
    }

    public void SetPremiumEffect()
    {
        if (this.VipEffect.activeSelf)
        {
            this.VipEffect.SetActive(false);
        }
        if (!this.PremiumEffect.activeSelf)
        {
            this.PremiumEffect.SetActive(true);
        }
    }

    public void SetCommonEffect()
    {
        if (this.VipEffect.activeSelf)
        {
            this.VipEffect.SetActive(false);
        }
        if (this.PremiumEffect.activeSelf)
        {
            this.PremiumEffect.SetActive(false);
        }
    }
}
