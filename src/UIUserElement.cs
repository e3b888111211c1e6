/*
 * Fills a player badge from the PlayerData singleton and animates experience gains on a circular
 * fill. Initialize sets the avatar, name, level and the fill as a fraction of the current level's
 * requirement, and parks the XP particle on the ring. ExpFilling, run as a coroutine afterwards,
 * raises that fill by a reward, counts the reward text down and handles crossing one level
 * boundary.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DALTETEC.Core;

public class UIUserElement : MonoBehaviour
{
	// PRIVATE
	//Text
	[SerializeField]
	private Text TfPlayerName;
	[SerializeField]
	private Text TfPlayerLevel;
	//Avatar
	[SerializeField]
	private Image ImgAvatar;
	[SerializeField]
	private Image ExpFill;
	[SerializeField]
    private Animation LevelAnim;
    [SerializeField]
    private RectTransform XpFxRectTransform;
    [SerializeField]
    private ParticleSystem XpFx;

	private ConfigurationManager configManager;
	private UIRewardPage uiRewardPage;

	// PUBLIC METHODS
	public void Initialize(){

		//Avatar Image
		if(PlayerData.Instance.AvatarSprite != null)
			ImgAvatar.sprite = PlayerData.Instance.AvatarSprite;
		else
			ImgAvatar.sprite = PlayerData.Instance.DefaultAvatarSprite;
		
		// Name
		if (TfPlayerName != null)
			TfPlayerName.text = PlayerData.Instance.CoreDetails.DisplayName;

		configManager = ConfigurationManager.Instance;

		// Level
		if (PlayerData.Instance.ActivityDetails != null) {
			int level = PlayerData.Instance.ActivityDetails.Level;
			int xp = PlayerData.Instance.ActivityDetails.Xp;
			if (TfPlayerLevel != null) {
				TfPlayerLevel.text = level.ToString();
			}
			if(LevelAnim!=null){
				LevelAnim.Rewind();
                LevelAnim.Stop();
			}
			// A level missing from the progression table falls back to a requirement of 1, so any
			// xp of 1 or more shows a full fill.
			int xpNeededForNextLevel = configManager.XpProgressionConfigs.progressDictionary.ContainsKey(level)? configManager.XpProgressionConfigs.progressDictionary[level].XpNeededForNextLevel : 1;

			// Exp
			float amount = (float)xp / (float)xpNeededForNextLevel;
			ExpFill.fillAmount = amount;

			if (XpFxRectTransform != null) {
				XpFxRectTransform.anchoredPosition = CirclePosition(60, amount, 270);
				XpFx.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Maps a 0..1 fraction plus an offset in degrees to a circle point; the negated sine runs it
	/// clockwise on screen. With radius 60 and offset 270, fraction 0 gives (0, 60), the top, and
	/// 0.25 gives 360 degrees, so (60, 0).
	/// </summary>
	private Vector2 CirclePosition(float radius, float normalizedAngle, float offset) {

		float angle = normalizedAngle * 360 + offset;

		return new Vector2(
			radius * Mathf.Cos(angle * 3.1415925f / 180f),
			(-radius) * Mathf.Sin(angle * 3.1415925f / 180f)
		);
	}

	public void Signal_OnBtUserRelease()
	{
		UIManager.Instance.Show<UIUserProfilePage>();
	}

	/// <summary>
	/// rank indexes RewardXpWin for the selected tier. Unlike Initialize, the progression lookups
	/// here have no fallback, so the current level, and on level up the next one, must exist in the
	/// table.
	/// </summary>
	public IEnumerator ExpFilling(int rank, int _xpBeforeReward, Text tfExp, Text tfLevelUp, Animation levelUpTextAnim) {
		configManager = ConfigurationManager.Instance;

		int xpAux = _xpBeforeReward;
		int challengeLevel = GameManager.Instance.CurrentSelectedTierId;
		int xpReward = configManager.TiersConfigs.TiersConfigByID[challengeLevel].RewardXpWin[rank];
		int xpNeededForNextLevel = configManager.XpProgressionConfigs.progressDictionary[PlayerData.Instance.ActivityDetails.Level].XpNeededForNextLevel;

		tfExp.gameObject.SetActive(true);
		tfExp.text = xpReward.ToString();
		float normalValue = (float)xpAux / (float)xpNeededForNextLevel;
		ExpFill.fillAmount = normalValue;

		// FX
		float animTime = 0.8f;
		float aux = animTime;
		XpFx.gameObject.SetActive(true);
		XpFx.Play();

		yield return new WaitForSeconds(0.5f);

		//Fill per quota
		if (xpAux + xpReward < xpNeededForNextLevel) { // Filling without LevelUp

			while (aux > 0f) {
				aux -= TimeManager.deltaTime;
				float newValue = DALTETEC.Math.DALTETECEasing.EaseInCubic(animTime - aux, normalValue, (float)xpReward / (float)xpNeededForNextLevel, animTime);
				ExpFill.fillAmount = newValue;
				float exp = DALTETEC.Math.DALTETECEasing.EaseInCubic(animTime - aux, xpReward, -xpReward, animTime);
				tfExp.text = Mathf.Clamp((int)exp, 0, xpReward).ToString();
				//Animate Fx
				XpFxRectTransform.anchoredPosition = CirclePosition(60, newValue, 270);
				yield return null;
			}
			ExpFill.fillAmount = normalValue + (float)xpReward / (float)xpNeededForNextLevel;
		} else { //Filling with LevelUp

			// First needed
			int xpToLevelUp = xpNeededForNextLevel - xpAux;
			int secondExp = xpReward - xpToLevelUp;

			//first fill
			float newNormalValue = (float)xpToLevelUp / (float)xpReward;
			aux = newNormalValue;
			while (aux > 0f) {
				aux -= TimeManager.deltaTime;
				float newValue = DALTETEC.Math.DALTETECEasing.EaseInCubic(animTime - aux, normalValue, (float)xpToLevelUp / (float)xpNeededForNextLevel, animTime);
				ExpFill.fillAmount = newValue;
				float exp = DALTETEC.Math.DALTETECEasing.EaseInCubic(animTime - aux, xpToLevelUp, -xpToLevelUp, animTime);
				tfExp.text = Mathf.Clamp((int)exp, 0, xpToLevelUp).ToString();
				yield return null;
			}
			tfExp.text = secondExp.ToString();
			ExpFill.fillAmount = 1;
			// Only the shown level rises; PlayerData keeps the old level, hence the lookup at
			// Level + 1.
			TfPlayerLevel.text = (PlayerData.Instance.ActivityDetails.Level + 1).ToString();
			tfLevelUp.text = LocalizationManager.Instance.GetLocaleString("level_up");
			tfLevelUp.gameObject.SetActive(true);
			levelUpTextAnim.Play();
			LevelAnim.Play();
			yield return new WaitForSeconds(0.2f);

			xpNeededForNextLevel = configManager.XpProgressionConfigs.progressDictionary[PlayerData.Instance.ActivityDetails.Level + 1].XpNeededForNextLevel;
			ExpFill.fillAmount = 0;

			//Fill per seconds
			normalValue = 0f;
			aux = animTime - newNormalValue;
			while (aux > 0f) {
				aux -= TimeManager.deltaTime;
				float newValue = DALTETEC.Math.DALTETECEasing.EaseInCubic(animTime - aux, normalValue, (float)secondExp / (float)xpNeededForNextLevel, animTime);
				ExpFill.fillAmount = newValue;
				float exp = DALTETEC.Math.DALTETECEasing.EaseInCubic(animTime - aux, secondExp, -secondExp, animTime);
				tfExp.text = Mathf.Clamp((int)exp, 0, secondExp).ToString();
				yield return null;
			}
			ExpFill.fillAmount = (float)secondExp / (float)xpNeededForNextLevel;
		}
		// Leaves the counter at zero and the particle stopped, then holds 0.5 seconds before the
		// coroutine ends.
		tfExp.text = "0";
		XpFx.Stop();


		yield return new WaitForSeconds(0.5f);
	}
}
