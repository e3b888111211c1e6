/*
 * Shows one matchmaking slot. Setup writes the slot number, stores the user id, and switches
 * between a found view with a tinted nickname and a searching view with status text. Setup resets
 * the avatar to the default sprite, so UpdateSprite must run after it for a loaded picture to
 * stay. Update spins the loading icon while it is visible.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIMatchmakingInfo : MonoBehaviour
{
	[SerializeField]  private Animation enteringAnim;
	[SerializeField]  private Text tfNumber;
	[SerializeField]  private Text tfNickname;
	[SerializeField]  private Text tfSearching;
	[SerializeField]  private GameObject PlayerFoundGo;
	[SerializeField]  private GameObject PlayerNotYetFoundGo;
	[SerializeField]  private GameObject LoadingIcon;
	[SerializeField]  private Image AvatarImage;

	[SerializeField]
	private List<Graphic> ThePlayerColoredParts;
	[SerializeField] private Color ThePlayerColor  = Color.green;
	[SerializeField] private Color OtherPlayersColor = Color.white;

	private string userId;

	public string UserID
	{
		get { return userId; }
	}

	public void Setup(int iPos, string strName, bool hasFoundPlayer, string userId = "", bool bIsYou = false)
	{
		// iPos is zero-based, so position 0 is shown as 1.
		tfNumber.text = (iPos + 1).ToString();

		this.userId = userId;

		AvatarImage.sprite = PlayerData.Instance.DefaultAvatarSprite;

		if (hasFoundPlayer)
		{
			PlayerFoundGo.SetActive(true);
			PlayerNotYetFoundGo.SetActive(false);

			foreach (var visualItem in ThePlayerColoredParts)
				visualItem.color = bIsYou ? ThePlayerColor : OtherPlayersColor;

			tfNickname.text = strName;
		}
		else
		{
			PlayerFoundGo.SetActive(false);
			PlayerNotYetFoundGo.SetActive(true);

			tfSearching.text = strName;

		}
	}

    public void UpdateSprite(Sprite sprite)
    {
	    this.AvatarImage.sprite = sprite;
    }

	public void PlayEnterAnim()
	{
		// Rewinding before Play restarts the entrance from its first frame, even if it already
		// ran.
		GameUtils.Reset(enteringAnim);
		enteringAnim.Rewind();
		enteringAnim.Play();
	}

	void Update()
	{
		if (LoadingIcon.activeInHierarchy)
		{
			// The angle grows with time, turning the icon clockwise at 180 degrees per second.
			LoadingIcon.transform.rotation = Quaternion.Euler(0f, 0f, -TimeManager.time * 180f);
		}

	}
}
