/*
 * Full-screen loading popup that shows progress as a percentage text and a fill bar. Show resets
 * both to zero and hides the bar. LoadingUpdate reveals the bar once progress goes above zero, and
 * LoadingEnd forces it to 100%.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class UILoadingScreen : UIPopup {

    #region Private Fields

    [SerializeField] private Text loadingNumText = null;
    [SerializeField] private Image loadingBar = null;
    [SerializeField] private GameObject loadingBarGo = null;
    #endregion

    #region Protected Methods

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor. It wires the fields by
    /// child name, and First throws if no child has that name.
    /// </summary>
    private void Reset() {
        var texts    = GetComponentsInChildren<Text>();
        loadingNumText = texts.First(t => t.name == "LoadingNumText");

        var image = GetComponentsInChildren<Image>();
        loadingBar = image.First(t => t.name == "LoadingBarFg");
    }

    public override void Show(UIObject obj) {
        base.Show(obj);

        loadingNumText.text  = "0%";
        loadingBar.fillAmount = 0f;

        loadingBarGo.SetActive(false);
    }

    public void LoadingUpdate(float value01)
    {
        // The bar stays hidden while progress is exactly zero and is shown the first time a
        // positive value arrives.
        if (!loadingBarGo.activeInHierarchy && value01 > 0f) {
            loadingBarGo.SetActive(true);
        }
        float iValue = value01 * 100f;

        // The cast truncates rather than rounds, so 0.456 shows as "45%".
        loadingNumText.text = (int)iValue + "%";
        loadingBar.fillAmount = value01;
    }

    public void LoadingEnd()
    {
        loadingNumText.text = "100%";
        loadingBar.fillAmount = 1f;
    }


    public override void OnBackButton() {
    }

	public override void PlayHideSound() {
	}
	public override void PlayShowSound()
	{
	}

    #endregion
}
