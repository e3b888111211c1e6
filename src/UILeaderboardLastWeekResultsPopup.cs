/*
 * Shows last week's leaderboard results for one category in a recycled scroll list, with pinned
 * copies of the player's row at the top and bottom edges. InvokeShowStart measures the viewport
 * once, then starts the FillScroller coroutine. That coroutine fetches the previous competition's
 * entries, builds the item pool and the two pinned items, and sets up ScrollerController.
 * Afterwards, Signal_OnActualItemChanged moves pool objects from one end to the other as the
 * scroll index changes. Update switches the pinned rows while the list is idle and spins a loading
 * indicator while filling runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using golf;

public class UILeaderboardLastWeekResultsPopup : UIPopup
{
	[Header("---------------")]
	public GameObject LeaderboardItemPrefab;
	public Text TfTitle;

	public GameObject ScrollSection;
	public GameObject LoadingFillScroller;

	public Transform PlayerLeaderboardItemTopParent;
	public Transform PlayerLeaderboardItemParent;

	public GameObject NoResultsGo;
	public Text TfNoResults;
	public GameObject WorldGo;
	public GameObject LeagueGo;
	public GameObject CountryGo;
	public GameObject FriendsGo;
	public GameObject[] Leagues;
	public Image CountryFlag;

	public Transform ScrollerContentTransform;

	public ScrollerController ScrollerController;
	public Scrollbar ScrollBar;

	private bool isInitialized = false;

	/// <summary>
	/// Copy of the controller's setting taken at first show, because FillScroller turns the setting
	/// off while it works and restores it from this copy.
	/// </summary>
	private bool disactivateItemsOutOfScroll;
	/// <summary>
	/// Whole number of rows that fit in the viewport; howManyItemsOnScreenFloat keeps the
	/// fractional value.
	/// </summary>
	private float howManyItemsOnScreen;
	private float howManyItemsOnScreenFloat;
	private UILeaderboardItem playerLeaderboardItemTop;
	private UILeaderboardItem playerLeaderboardItem;
	private List<leaderboard_entry> scrollerEntries;

	/// <summary>
	/// Number of spare rows kept above and below the visible window, so recycled rows change out of
	/// view.
	/// </summary>
	private int scrollerPlus = 3;

	/// <summary>
	/// Index of the player's entry in scrollerEntries, or -1 when the player is not listed; it
	/// gates the avatar refresh and the pinned-row checks.
	/// </summary>
	private int playerLeaderboardItemOnScrollerIdx = -1;
	private int howManyItemsOnScroller = -1;

	private List<leaderboard_entry> entries = new List<leaderboard_entry>();
	private List<leaderboard_entry> entriesTemp = new List<leaderboard_entry>();

	private bool fillingScroller = false;
	private Coroutine fillScrollerCoroutine;
	/// <summary>
	/// Scroll index seen by the last Signal_OnActualItemChanged; -1 makes the next call lay out the
	/// whole pool from scratch.
	/// </summary>
	private int prevActualItemIdx = -1;

	private UILeaderboardPage.LeaderboardCategories leaderboardCategory;

	protected override void InvokeShowStart()
	{
		base.InvokeShowStart();

		if (!isInitialized)
		{
			// Measured once only, since the viewport size and canvas scale are taken to be fixed
			// after the first show.
			disactivateItemsOutOfScroll = ScrollerController.disactivateItemsOutOfScroll;

			// check how many items we can handle
			Vector3[] corners = new Vector3[4];
			RectTransform scrollerRectTrans = ScrollerController.GetComponent<RectTransform>();
			scrollerRectTrans.GetWorldCorners(corners);
			float scrollerHeight = corners[1].y - corners[0].y;
			float scale = UIManager.Instance.CanvasForeground.transform.parent.localScale.y;
			// Converts the world height to canvas units and divides by the row pitch; for example
			// 900 / 1 / (100 + 20) = 7.5 rows, which is stored as 7.
			howManyItemsOnScreen = scrollerHeight / scale / (ScrollerController.itemSize + ScrollerController.itemsSpace);
			howManyItemsOnScreenFloat = howManyItemsOnScreen;
			howManyItemsOnScreen = (int)howManyItemsOnScreen;

			// Centres the actual item in the viewport: with height 900, scale 1 and itemSize 100
			// this gives 450 - 50 = 400.
			ScrollerController.offset = (int)(0.5f * scrollerHeight / scale - 0.5f * ScrollerController.itemSize);

			isInitialized = true;
		}

		TfTitle.text = LocalizationManager.Instance.GetLocaleString("ranking_last_week_result");
		TfNoResults.text = LocalizationManager.Instance.GetLocaleString("ranking_last_week_no_results");

		NoResultsGo.SetActive(false);
		LoadingFillScroller.SetActive(false);

		// Stops a fill that may still be running from an earlier show before a new one starts.
		StopFillScrollerCoroutine();

		fillScrollerCoroutine = StartCoroutine(FillScroller());
	}

	protected override void InvokeHideEnd()
	{
		base.InvokeHideEnd();
	}

	public override void OnBackButton()
	{
		base.OnBackButton();

		Signal_OnCloseRelease();
	}

	public void SetupPopup(UILeaderboardPage.LeaderboardCategories _leaderboardCategory)
	{
		leaderboardCategory = _leaderboardCategory;
	}

	#region Interface

	public void Signal_OnCloseRelease()
	{
		ClosePopupInternal();
	}

	#endregion

	#region Main methods

	void OnPlayerAvatarReceived()
	{
		// Only refreshes the pinned copies when the player has a row in the current results.
		if (playerLeaderboardItemOnScrollerIdx < 0)
			return;

		playerLeaderboardItemTop.SetAvatar(PlayerData.Instance.AvatarSprite);
		playerLeaderboardItem.SetAvatar(PlayerData.Instance.AvatarSprite);
	}

	/// <summary>
	/// Keeps the pool aligned to a window running from scrollerPlus rows before idx to scrollerPlus
	/// rows after the visible ones; calls that arrive while filling are ignored.
	/// </summary>
	void Signal_OnActualItemChanged(int idx)
	{
		if (fillingScroller)
			return;

		if (prevActualItemIdx < 0)
		{
			for (int i = 0; i < howManyItemsOnScroller; ++i)
			{
				int j = i;

				// Pool slot i shows entry idx + i - 3, so with idx 10 the slots cover entries 7
				// onward.
				int k = idx + i - scrollerPlus;

				GameObject go = ScrollerController.GetItemFromPool(j);
				SetupScrollerObject(go, k);
			}
		}
		else if (prevActualItemIdx > idx)
		{
			// Scrolling up: each step moves the last pool object to the front and gives it the
			// entry just above the old window; for prev 10 and idx 8 the entries are 6, then 5.
			for (int i = 0; i < prevActualItemIdx - idx; ++i)
			{
				GameObject go = ScrollerController.GetItemFromPool(howManyItemsOnScroller - 1);

				ScrollerController.ItemsPool().RemoveAt(howManyItemsOnScroller - 1);
				ScrollerController.ItemsPool().Insert(0, go);

				int k = prevActualItemIdx - i - scrollerPlus - 1;

				SetupScrollerObject(go, k);
			}
		}
		else if (idx > prevActualItemIdx)
		{
			// Scrolling down: each step moves the first pool object to the end. With 5 rows on
			// screen and prev 10, the window was 7..17, so k is 18 for i = 0.
			for (int i = 0; i < idx - prevActualItemIdx; ++i)
			{
				GameObject go = ScrollerController.GetItemFromPool(0);

				ScrollerController.ItemsPool().RemoveAt(0);
				ScrollerController.ItemsPool().Add(go);

				int k = prevActualItemIdx + i + (int)howManyItemsOnScreen + scrollerPlus;

				SetupScrollerObject(go, k);
			}
		}

		prevActualItemIdx = idx;
	}

	void SetupScrollerObject(GameObject go, int index)
	{
		// Rows outside the data range are moved off-list at index -5, reparented out of the
		// content and hidden, so they neither show nor take up space.
		if (index < 0 || index >= scrollerEntries.Count)
		{
			go.transform.localPosition = ScrollerController.IdxToLocalPosition(-5);
			go.transform.SetParent(ScrollerController.transform.parent, false);
			if (go.activeSelf) go.SetActive(false);
		}
		else
		{
			go.transform.localPosition = ScrollerController.IdxToLocalPosition(index);
			// The second argument is true only for the Friends category.
			go.GetComponent<UILeaderboardItem>().SetData(scrollerEntries[index], leaderboardCategory == UILeaderboardPage.LeaderboardCategories.Friends);
			if (!go.activeSelf) go.SetActive(true);
		}
	}

	/// <summary>
	/// Shows the bottom pinned row when the player's real row sits below it, and the top pinned row
	/// when the real row sits above it; both are compared in world space.
	/// </summary>
	void CheckSnappedPlayerItems()
	{
		if (ScrollerController.scrollTotItems == 0)
			return;

		if (playerLeaderboardItemOnScrollerIdx < 0)
			return;

		Vector3 worldPos = ScrollerController.scrollerContent.transform.TransformPoint(ScrollerController.IdxToLocalPosition(playerLeaderboardItemOnScrollerIdx));

		// check bottom
		Vector3 localPos = playerLeaderboardItem.transform.InverseTransformPoint(worldPos);
		PlayerLeaderboardItemParent.gameObject.SetActive(localPos.y < 0.0f);

		// check top
		localPos = playerLeaderboardItemTop.transform.InverseTransformPoint(worldPos);
		PlayerLeaderboardItemTopParent.gameObject.SetActive(localPos.y > 0.0f);
	}

	#endregion

	#region Fill scroller methods

	void ClosePopupInternal()
	{
		UIManager.Instance.Hide<UILeaderboardLastWeekResultsPopup>();
	}

	/// <summary>
	/// Restores what FillScroller turned off if it is stopped part way, because the normal end of
	/// the coroutine would not run.
	/// </summary>
	private void StopFillScrollerCoroutine()
	{
		if (fillScrollerCoroutine != null)
		{
			StopCoroutine(fillScrollerCoroutine);
			fillScrollerCoroutine = null;
			fillingScroller = false;
			ScrollerController.disactivateItemsOutOfScroll = disactivateItemsOutOfScroll;
			ScrollerController.scrollerContent.SetActive(true);
		}
	}

	private IEnumerator FillScroller()
	{
		// While fillingScroller is true, scroll-index callbacks and pinned checks are skipped and
		// Update shows the loading spinner.
		fillingScroller = true;
		ScrollerController.snappingOn = false;
		ScrollerController.disactivateItemsOutOfScroll = false;
		ScrollerController.scrollerContent.SetActive(false);
		ScrollBar.gameObject.SetActive(false);
		
		playerLeaderboardItemOnScrollerIdx = -1;
		PlayerLeaderboardItemParent.gameObject.SetActive(false);
		PlayerLeaderboardItemTopParent.gameObject.SetActive(false);
		prevActualItemIdx = -1;

		ScrollerController.GetComponent<ScrollRect>().verticalScrollbar = null;
		ScrollBar.enabled = false;

		// Waits one frame so the hidden content and the detached scrollbar take effect before any
		// rebuilding.
		yield return new WaitForEndOfFrame();

		string leagueNamekey = string.Empty;

		entries.Clear();
		entriesTemp.Clear();

		// Country is the fallback when the category is not League, World or Friends.
		leaderboard_result.result_type leaderboardType = leaderboard_result.result_type.LT_COUNTRY;

		if(leaderboardCategory == UILeaderboardPage.LeaderboardCategories.League)
			leaderboardType =  leaderboard_result.result_type.LT_LEAGUE;
		else if (leaderboardCategory == UILeaderboardPage.LeaderboardCategories.World)
			leaderboardType = leaderboard_result.result_type.LT_WORLD;
		else if (leaderboardCategory == UILeaderboardPage.LeaderboardCategories.Friends)
			leaderboardType = leaderboard_result.result_type.LT_FRIENDS;

		bool noresult = false;

		float secsToNextCompetition = Manager<LeaderboardsManager>.Instance.TimeToNextCompetition();

		// A negative time to the next competition is treated as having no results to show.
		if (secsToNextCompetition < 0)
		{
			noresult = true;
		}
		else
		{
			// Asks for the competition before the current one, that is, last week's.
			var gotResult = Manager<LeaderboardsManager>.Instance.GetCompetitionResult((int)Manager<LeaderboardsManager>.Instance.competitionId - 1,
				leaderboardType, ref entriesTemp, ref leagueNamekey);
			for (var e = 0; e < entriesTemp.Count; e++)
			{
				// Keeps the top 100 ranks, plus the player's own entry even when it is ranked
				// lower.
				if (entriesTemp[e].rank < 100 || entriesTemp[e].user_id == PlayerData.Instance.Id)
					entries.Add(entriesTemp[e]);
			}

			entriesTemp.Clear();

			if (gotResult && entries.Count == 0)
				gotResult = false;

			if (!gotResult)
				noresult = true;
		}

		WorldGo.SetActive(leaderboardCategory == UILeaderboardPage.LeaderboardCategories.World);
		LeagueGo.SetActive(leaderboardCategory == UILeaderboardPage.LeaderboardCategories.League);
		CountryGo.SetActive(leaderboardCategory == UILeaderboardPage.LeaderboardCategories.Country);
		FriendsGo.SetActive(leaderboardCategory == UILeaderboardPage.LeaderboardCategories.Friends);

		if(leaderboardCategory == UILeaderboardPage.LeaderboardCategories.League)
		{
			// With results, the league comes from leagueNamekey, which must parse as an integer;
			// without results it comes from the player's level. The matching entry in Leagues is
			// the one that is shown.
			int leagueId = noresult ? ConfigurationManager.Instance.LeaderboardsConfigs.GetLeagueIdFromLevel(PlayerData.Instance.ActivityDetails.Level) : 
				System.Int32.Parse(leagueNamekey);

			if(leaderboardCategory == UILeaderboardPage.LeaderboardCategories.League)
			{
				for(int i = 0, imax = Leagues.Length; i < imax; ++i)
				{
					Leagues[i].SetActive(leagueId == i);
				}
			}
		}
		else if (leaderboardCategory == UILeaderboardPage.LeaderboardCategories.Country)
		{
			if (noresult)
			{
				// The country flag sprite is looked up by the player's country code when there are
				// no results, and otherwise by the key returned with the results.
				CountryFlag.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(PlayerData.Instance.ActivityDetails.CountryCode);
			}
			else
			{
				CountryFlag.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(leagueNamekey);
			}
		}

		if (noresult)
		{
			NoResultsGo.SetActive(true);
			fillingScroller = false;
			ScrollSection.SetActive(false);
		}
		else
		{
			ScrollSection.SetActive(true);

			int playerIdx = -1;

			int cc = 0;
			int howMany = entries.Count;
			int howManyChild = ScrollerController.ItemsPoolSize();

			// buffer three in order to let not be spotted the disappearence
			howManyItemsOnScroller = (int)howManyItemsOnScreen + scrollerPlus + scrollerPlus;

			scrollerEntries = entries;
			int totScrollerEntries = scrollerEntries.Count;
			// The loop runs over the larger of the pool size and the entry count, so it both fills
			// the pool and scans every entry for the player.
			int tot = Mathf.Max(howManyItemsOnScroller, totScrollerEntries);
			int itemsCount = 0;

			// improvement done in order to wait after a while before adding elements
			for (var i = 0; i < tot; ++i)
			{
				itemsCount++;

				if (i < howManyItemsOnScroller)
				{
					GameObject go;

					// Existing pool children are reused; only the slots beyond them are
					// instantiated.
					if (i < howManyChild)
					{
						go = ScrollerController.GetItemFromPool(i, true);
					}
					else
					{
						go = Instantiate(LeaderboardItemPrefab, ScrollerController.transform.localPosition, Quaternion.identity);
						go.name = "item" + (itemsCount + 1);
						go.transform.SetParent(ScrollerContentTransform, false);

						RectTransform rt = go.GetComponent<RectTransform>();
						rt.anchoredPosition = new Vector2();
						rt.localScale = Vector3.one;
						rt.sizeDelta = new Vector2(rt.sizeDelta.x, ScrollerController.itemSize);

						++cc;
					}
				}

				if (i < totScrollerEntries)
				{
					leaderboard_entry entry = entries[i];

					// The player matches on either the user id or the facebook id, both compared
					// to the same player Id.
					if (entry.user_id == PlayerData.Instance.Id || entry.facebook_id == PlayerData.Instance.Id)
					{
						playerIdx = i;
						playerLeaderboardItemOnScrollerIdx = i;
					}
				}

				// after a while, give some movement
				if (i < howMany - 1 && cc > 10)
				{
					yield return new WaitForEndOfFrame();
					cc = 0;
				}
			}

			// disable other pool items
			for (int i = howManyChild - 1; i >= howMany; --i)
			{
				// Pool children at indices from howMany up to the old pool size are detached,
				// counting down so the lower indices stay valid during removal.
				ScrollerController.DeattachChild(i);
			}

			// player item
			if (playerLeaderboardItem == null)
			{
				GameObject go = Instantiate(LeaderboardItemPrefab, PlayerLeaderboardItemParent.position, PlayerLeaderboardItemParent.rotation);
				go.name = "player_item";
				go.transform.SetParent(PlayerLeaderboardItemParent, false);
				go.transform.localPosition = Vector3.zero;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localScale = Vector3.one;

				playerLeaderboardItem = go.GetComponent<UILeaderboardItem>();

				RectTransform rt = go.GetComponent<RectTransform>();
				rt.sizeDelta = new Vector2(rt.sizeDelta.x, ScrollerController.itemSize);
				go.transform.SetAsLastSibling();

				rt = PlayerLeaderboardItemParent.GetComponent<RectTransform>();
				rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, ScrollerController.itemSize * 0.5f);
				rt.sizeDelta = new Vector2(rt.sizeDelta.x, ScrollerController.itemSize);

				////////////// TOP /////////////////
				go = Instantiate(LeaderboardItemPrefab, PlayerLeaderboardItemTopParent.position, PlayerLeaderboardItemTopParent.rotation);
				go.name = "player_item_top";
				go.transform.SetParent(PlayerLeaderboardItemTopParent, false);
				go.transform.localPosition = Vector3.zero;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localScale = Vector3.one;

				playerLeaderboardItemTop = go.GetComponent<UILeaderboardItem>();

				rt = go.GetComponent<RectTransform>();
				rt.sizeDelta = new Vector2(rt.sizeDelta.x, ScrollerController.itemSize);
				go.transform.SetAsLastSibling();

				rt = PlayerLeaderboardItemTopParent.GetComponent<RectTransform>();
				rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -ScrollerController.itemSize * 0.5f);
				rt.sizeDelta = new Vector2(rt.sizeDelta.x, ScrollerController.itemSize);
			}

			if (playerIdx < 0)
			{
			}
			else
			{
				playerLeaderboardItem.SetData(entries[playerIdx], leaderboardCategory == UILeaderboardPage.LeaderboardCategories.Friends);
				playerLeaderboardItemTop.SetData(entries[playerIdx], leaderboardCategory == UILeaderboardPage.LeaderboardCategories.Friends);
				PlayerLeaderboardItemParent.gameObject.SetActive(true);
			}

			ScrollerController.Init(howMany);

			if (itemsCount > 0)
			{
				// Allows dragging 0.45 of a row past each end. For 50 entries and 7.5 rows on
				// screen the maximum is 50 - 7 + 1 + 0.45 = 44.45.
				ScrollerController.SetupMinMaxDragIdx(-0.45f, Mathf.Max(0.45f, totScrollerEntries - (int)howManyItemsOnScreenFloat + 1 + 0.45f));
				fillingScroller = false;

				// to set the first idx with correct behavior
				ScrollerController.SetScrollActualItemIdx(0);
			}

			ScrollerController.snappingOn = true;
			ScrollerController.disactivateItemsOutOfScroll = disactivateItemsOutOfScroll;
			fillingScroller = false;

			ScrollerController.scrollerContent.SetActive(true);

			ScrollBar.gameObject.SetActive(true);

			// The scrollbar is reattached only after the content has been active for a frame, and
			// the index is re-applied one frame later so the layout matches the scroll position.
			yield return new WaitForEndOfFrame();

			ScrollerController.GetComponent<ScrollRect>().verticalScrollbar = ScrollBar;
			ScrollBar.enabled = true;

			yield return new WaitForEndOfFrame();

			ScrollerController.SetScrollActualItemIdx(ScrollerController.GetActualItemIdx());
			ScrollerController.scrollerContent.SetActive(true);
		}
	}

	private void TraceLeaderboardsEntries(List<leaderboard_entry> entries)
	{
		int counter = entries.Count;
		if (counter == 0)
			return;

		counter = Mathf.Min(counter, 10);

		for (int i = 0; i < counter; ++i)
		{
			leaderboard_entry entry = entries[i];
		}
	}

	#endregion

	protected override void Update()
	{
		base.Update();

		// Pinned rows are checked only when no fill is running, because the pool and the player
		// index are being rebuilt during a fill.
		if (!fillingScroller) CheckSnappedPlayerItems();

		if (fillingScroller)
		{
			if (!LoadingFillScroller.activeInHierarchy)
			{
				LoadingFillScroller.SetActive(true);
			}
			// Spins the loader at 150 degrees per second of the master time source.
			LoadingFillScroller.transform.Rotate(-Vector3.forward, TimeManager.Instance.MasterSource.DeltaTime * 150.0f, Space.Self);
		}
		else if(LoadingFillScroller.activeInHierarchy)
		{
			LoadingFillScroller.SetActive(false);
		}
	}
}
