/*
 * Shows one ball power in a list, with its quantity, localized name, equipped mark and an
 * out-of-stock state when quantity is zero or less. Setup must run first, because it stores the
 * power id that OnItemRelease uses to toggle equipping through BallPowerManager. When built inside
 * a UICardBallPower, the item hides its background, shadow and count and passes each release on to
 * that card.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class UIBallPowerItem : MonoBehaviour {
    [SerializeField]
    private Text TfQuantity;
    [SerializeField]
    private Text TfName;
    [SerializeField]
    private Image EquippedIcon;

    [SerializeField]
    private GameObject DisableObj;

    [SerializeField]
    private GameObject EquippedGO;

    [SerializeField]
    private GameObject CountObject;

    [SerializeField]
    private GameObject DuplicateObj;
    [SerializeField]
    private Text TfDuplicate;

    [SerializeField]
    private GameObject bg;
    [SerializeField]
    private GameObject shadow;

    int powerId;

    UICardBallPower cardBallPower;


    public void Setup(int id, UICardBallPower cardBallPower = null) {
        this.powerId = id;
        this.cardBallPower = cardBallPower;

        BallPowerData data = BallPowerManager.Instance.GetBallPower(id);
        TfQuantity.text = "x" + data.Quantity;
        TfName.text = LocalizationManager.Instance.GetLocaleString(data.config.DisplayName);
        this.EquippedIcon.gameObject.SetActive(data.IsEquipped);

        if (data.Quantity <= 0)
        {
            DisableObj.SetActive(true);
            EquippedGO.SetActive(false);
            CountObject.SetActive(false);
        }
        else
        {
            DisableObj.SetActive(false);
            EquippedGO.SetActive(true);
            CountObject.SetActive(true);
        }

        // Runs after the quantity branch, so inside a card the count stays hidden even when the
        // power is in stock.
        if (cardBallPower != null)
        {
            bg.SetActive(false);
            shadow.SetActive(false);
            CountObject.SetActive(false);
        }

        DuplicateObj.SetActive(false);
        TfDuplicate.text = LocalizationManager.Instance.GetLocaleString("duplicate");
    }

    public void ShowDuplicate()
    {
        DuplicateObj.SetActive(true);
    }


    public void OnItemRelease() {
        BallPowerData data = BallPowerManager.Instance.GetBallPower(powerId);
        // The else branch covers both an equipped power and an unequipped one with no quantity, so
        // releasing an empty item also calls Unequip. The icon turns on only when Equip reports
        // success.
        if (!data.IsEquipped && data.Quantity > 0)
        {
            if (BallPowerManager.Instance.Equip(powerId))
                this.EquippedIcon.gameObject.SetActive(true);
        } else {
            BallPowerManager.Instance.Unequip(powerId);
            this.EquippedIcon.gameObject.SetActive(false);
        }


        if(cardBallPower != null)
        {
            cardBallPower.OnItemRelease();
        }
    }
}
