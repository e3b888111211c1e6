/*
 * Prize popup for the lucky shot, fed through static state. One of the Setup overloads must run
 * before the popup is shown: one takes a plain currency amount, the other a shop product.
 * InvokeShowStart then builds the title, the icon and the description from that state.
 * Signal_OnContinueRelease plays the collect effects, shows the currency feedback, optionally
 * credits the wallet and closes after a delay. InvokeHideEnd resumes the shop particles, clears
 * the product and credits the wallet if that has not happened yet. The updateWallet flag makes
 * sure the credit happens at most once per Setup.
 */
using System.Collections;
using DALTETEC.Core;
using UnityEngine;
using UnityEngine.UI;

public class UILuckyShotPrizePopup : UIPopup
{
    #region Protected Fields
    /// <summary>
    /// These fields are static, so Setup can be called without an instance. All popup instances
    /// share them.
    /// </summary>
    static int amount;
    static bool isHardCurrency;
    static bool isSoftOrHardCurrency;
    static bool updateWallet;
    static string title = null;
    static ProductData currentProductData;
    #endregion

    #region Public Fields

    public Text TfTitle = null;
    public Text TfAwardLabel = null;
    public Text TfRewardDescription = null;
    public Button continueBtn = null;
    public Text TfContinue = null;
    public Image BgSquaredImage = null;
    public Image IconProduct = null;
    public GameObject RaysRoot = null;
    public ParticleSystem ItemParticles = null;
    public GameObject CollectFxPlaceholder = null;
    public ParticleSystem CollectFxPrefab = null;

    public Transform SpawnPoint;

    #endregion

    #region Private Fields

    private ParticleSystem collectFxParticleSystem;
    /// <summary>
    /// Blocks repeated continue presses within one showing. It is cleared in InvokeShowStart.
    /// </summary>
    private bool collecting = false;
    private SpriteDatabase spriteDatabase = null;

    #endregion

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        collecting = false;

        Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.Shop, true);

        Offset += 5;

        TfTitle.text = title;

        // Removes an earlier child object under the icon, if one exists, before the new sprite is
        // assigned.
        if (IconProduct.transform.childCount > 0)
            DestroyImmediate(IconProduct.transform.GetChild(0).gameObject);

        Sprite item = null;
        if (spriteDatabase == null) spriteDatabase = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>();

        // With currency, the rays are shown and the item particles hidden; other products get the
        // reverse.
        if (isSoftOrHardCurrency)
        {
            if (ItemParticles != null) {
                ItemParticles.gameObject.SetActive(false);
            }
            if (RaysRoot != null)  {
                RaysRoot.SetActive(true);
            }
        
            TfRewardDescription.text = StringUtils.FormatGroupSeparator(amount) + " " +
                                       (!isHardCurrency
                                            ? LocalizationManager.Instance.GetLocaleString("shop_softcurrency")
                                            : LocalizationManager.Instance.GetLocaleString("shop_hardcurrency"));

            // Only the amount overload of Setup leaves the product null, because InvokeHideEnd
            // clears it after every hide. In that case a default currency sprite is used.
            if (currentProductData == null){
                if (isHardCurrency) {
                    item = spriteDatabase.Get<Sprite>("sp_HardCurrency_3");
                }
                else {
                    item = spriteDatabase.Get<Sprite>("sp_SoftCurrency_3");
                }
            }
            else {
                item = spriteDatabase.Get<Sprite>(currentProductData.PurchaseImage);
            }

            IconProduct.sprite = item;
            IconProduct.SetNativeSize();
        }
        else {
            if (ItemParticles != null) {
                ItemParticles.gameObject.SetActive(true);
            }
            if (RaysRoot != null) {
                RaysRoot.SetActive(false);
            }

            // Only the product overload of Setup sets currentProductData, which this branch reads.
            item = spriteDatabase.Get<Sprite>(currentProductData.PurchaseImage);

            TfRewardDescription.text = " x " + StringUtils.FormatGroupSeparator(currentProductData.Amount);
        }

        IconProduct.sprite = item;

        IconProduct.SetNativeSize();
        IconProduct.color = Color.white;

        // Sizes the icon to the sprite's rect in pixels.
        IconProduct.GetComponent<RectTransform>().sizeDelta = new Vector2(IconProduct.sprite.rect.width,
                                                                          IconProduct.sprite.rect.height);

        TfContinue.text = LocalizationManager.Instance.GetLocaleString("menu_collect");

        continueBtn.gameObject.SetActive(true);
    }

    protected override void InvokeHideEnd()
    {
        base.InvokeHideEnd();

        Manager<UIParticlesManager>.Instance.PlayAllParticles(ParticleType.Shop);
        currentProductData = null;
        // Credits the wallet when the popup was hidden without a continue press. After a continue,
        // updateWallet is already false and nothing is added.
        if (updateWallet && isSoftOrHardCurrency)
        {
            if (isHardCurrency) PlayerData.Instance.CurrenciesData.AddHardCurrency(amount);
            else PlayerData.Instance.CurrenciesData.AddSoftCurrency(amount);

            updateWallet = false;
        }
    }

    public override void OnBackButton()
    {
        Signal_OnContinueRelease();
    }

    public static void Setup(string _title, string _descr, int _amount, bool _isHardCurrency, int _productIdx, bool _updateWallet)
    {
        isSoftOrHardCurrency = true;
        title = _title;
        amount = _amount;
        isHardCurrency = _isHardCurrency;
        updateWallet = _updateWallet;
    }

    public static void Setup(string _title, string _descr, ProductData product, bool _updateWallet)
    {
        // A product counts as currency if the mapper reports it as either soft or hard. Hard
        // versus soft is then decided separately, from the ShopSection text.
        isSoftOrHardCurrency = ProductIdsMapper.ProductIsSoftCurrency(product.ProductId) || ProductIdsMapper.ProductIsHardCurrency(product.ProductId);
        title = _title;
        amount = product.Amount;
        // Lowercasing first means a section such as "HardCurrency" also matches.
        isHardCurrency = product.ShopSection.ToLower().Contains("hardcurrency");
        updateWallet = _updateWallet;
        currentProductData = product;
    }

    protected void OnBackButtonAction()
    {
        Signal_OnContinueRelease();
    }

    public void Signal_OnContinueRelease()
    {
        if (collecting) return;
        collecting = true;

        if (isHardCurrency) GameAudioManager.Instance.PlaySound("collect_gems");
        else GameAudioManager.Instance.PlaySound("collect_coins");

        // The close coroutine runs synchronously up to its first yield, so the header currency
        // refresh happens before the wallet is credited below. The hide follows 1.25 s later.
        float delayClosePopup = 1.25f;
        StartCoroutine(ClosePopupInternalDelayed(delayClosePopup));

        // The collect effect is created on the first press, parented to the placeholder, and
        // reused on later showings.
        if (collectFxParticleSystem == null && CollectFxPrefab != null)
        {
            collectFxParticleSystem = Instantiate(CollectFxPrefab);
            collectFxParticleSystem.transform.SetParent(CollectFxPlaceholder.transform);
            collectFxParticleSystem.transform.localPosition = Vector3.zero;
            collectFxParticleSystem.transform.localRotation = Quaternion.identity;
        }

        if (collectFxParticleSystem != null)
        {
            collectFxParticleSystem.Play();
        }

        continueBtn.gameObject.SetActive(false);
        if (isSoftOrHardCurrency)
        {
            if (isHardCurrency)
            {
                var val = (int)PlayerData.Instance.CurrenciesData.HardCurrency;
                // Passes the balance before the credit below, along with the amount to add, so the
                // feedback animation starts from the old total.
                UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency(val, amount, UICurrency.CurrencyTypes.Hard, SpawnPoint.transform.position);
            }
            else
            {
                var val = (int)PlayerData.Instance.CurrenciesData.SoftCurrency;
                UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency(val, amount, UICurrency.CurrencyTypes.Soft, SpawnPoint.transform.position);
            }
        }

        // Clearing the flag stops InvokeHideEnd from crediting the same amount a second time.
        if (updateWallet && isSoftOrHardCurrency)
        {
            if (isHardCurrency) PlayerData.Instance.CurrenciesData.AddHardCurrency(amount);
            else PlayerData.Instance.CurrenciesData.AddSoftCurrency(amount);

            updateWallet = false;
        }
    }

    public void SetExtraCallback(System.Action callback)
    {
    }
    private IEnumerator ClosePopupInternalDelayed(float delay)
    {
        UIManager.Instance.Get<UIHeader>().UpdateCurrency();

        yield return new WaitForSeconds(delay);
        UIManager.Instance.Hide<UILuckyShotPrizePopup>();
    }
}
