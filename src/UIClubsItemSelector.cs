/*
 * Drives one category button in a club selection list. On Start it sets a localized title from the
 * equip category, falling back to the terrain type. It also switches between the selected,
 * unselected and locked visuals. Clicks are passed on to the OnClick handler together with this
 * selector. An upgrade badge shows a positive count and is hidden otherwise, and locking the
 * selector clears it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIClubsItemSelector : MonoBehaviour
{
    public int Id;
    public GameObject EnabledObj;
    public GameObject DisabledObj;
    public GameObject LockedObj;
    public Transform CardContainer;

    [SerializeField] private string equipCategory = string.Empty;
    [SerializeField] private UnityEngine.UI.Text tfTitle;
    [SerializeField] private TerrainType clubType;
    [SerializeField] private GameObject upgradeCountGO;
    [SerializeField] private UnityEngine.UI.Text tfUpgradeCount;
    [SerializeField] private GameObject selectedArrowGo;
    [SerializeField] private GameObject unSelectedArrowGo;

    /// <summary>
    /// OnItemClick invokes this with this selector; while it is null, clicks do nothing.
    /// </summary>
    public Action<UIClubsItemSelector> OnClick;
    
    private int toUpgradeCount;

    public TerrainType ClubType
    {
        get { return clubType; }
    }

    void Start()
    {
        if (tfTitle != null)
        { 
            // A non-empty category takes priority; otherwise the key is built from the terrain
            // enum name in lower case.
            if (!string.IsNullOrEmpty(equipCategory))
            {
                tfTitle.text = LocalizationManager.Instance.GetLocaleString("customizations_category_" + equipCategory);
            }
            else
            {
                tfTitle.text = LocalizationManager.Instance.GetLocaleString("terrain_" + clubType.ToString().ToLower());
            }
        }
    }

    public void ToggleSelectedStatus(bool isSelected)
    {
        DisabledObj.SetActive(!isSelected);
        EnabledObj.SetActive(isSelected);

        if (isSelected)
        {
            unSelectedArrowGo.SetActive(false);
            selectedArrowGo.SetActive(true);
        }
        else
        {
            selectedArrowGo.SetActive(false);
            unSelectedArrowGo.SetActive(true);
        }
    }
    
    public void SetLockedActive(bool val)
    {
        // Acts only when the locked state actually changes, so repeated calls with the same value
        // leave the badge untouched.
        if (LockedObj != null && LockedObj.activeSelf != val)
        {
            LockedObj.SetActive(val);
            // Locking hides the upgrade badge by setting its count to zero.
            if (val && upgradeCountGO != null)
                SetUpgradeCount(0);
        }
    }

    public void OnItemClick()
    {
        if (OnClick != null)
            OnClick(this);
    }
    
    public void SetUpgradeCount(int count)
    {
        toUpgradeCount = count;
        // Zero or negative counts hide the badge. The activeSelf checks skip SetActive calls when
        // the badge is already in the wanted state.
        if (count > 0)
        {
            if (!upgradeCountGO.activeSelf)
                upgradeCountGO.SetActive(true);
            tfUpgradeCount.text = count.ToString();
        }
        else
        {
            if (upgradeCountGO.activeSelf)
                upgradeCountGO.SetActive(false);
        }
    }
}
