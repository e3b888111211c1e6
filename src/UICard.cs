/*
 * A box-opening card that flies from a random rotation toward a destination transform each frame,
 * then flips on tap to reveal content built from a BoxItem. Initialize must run first, since
 * Update does nothing until it sets showed and the destination. Setup supplies the item later, and
 * taps count only once the card is near its destination and data has arrived. For timed boxes
 * whose content differs from the starting rarity, a first tap may only play a pre-reveal effect.
 * Otherwise CollectTask flips the card, swaps a duplicate for its swap item and reports back to
 * the spawn page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UICard : MonoBehaviour
{
	/// <summary>
	/// Used as a Lerp factor per frame, so the card closes a fixed fraction of the remaining gap.
	/// At deltaTime 0.02 that is 0.055 of the distance.
	/// </summary>
	private const float MoveSpeed = 2.75f;

	/// <summary>
	/// Rotation Lerp factor; Update cuts it to a quarter until the card is within 0.1 units of its
	/// destination.
	/// </summary>
	private const float RotSpeed = 7f;

	[SerializeField]
	private UICardCurrency cardCurrencyPrefab;

	[SerializeField]
	private UICardBallPower cardBallPowerPrefab;

	[SerializeField]
	private UICardCustomizationItem cardCustomizationItemPrefab;

	[SerializeField]
	private UICardClubItem cardClubItemPrefab;

	[SerializeField]
	private GameObject cardBack;

	[SerializeField]
	private Animation Anim;

	[SerializeField]
	private Animation DestroyEffect;

	[SerializeField]
	private Animation FxGlowAppear;

	[SerializeField]
	private GameObject FxLight;

	[SerializeField]
	private Animation FxDuplicatedItemSwap;

	[SerializeField]
	private GameObject EffectsBasedOnRarity;

	[SerializeField]
	private RevealEffectsElement revealEffectsBefore;

	[SerializeField]
	private Canvas uiContainer;

	[SerializeField]
	private GameObject uiFront;

	[SerializeField]
	private GameObject uiBack;

	[SerializeField]
	private GameObject quantityRoot;

	[SerializeField]
	private Text tfQuantity;

	[SerializeField]
	private GameObject FxOnAppear;

	[HideInInspector]
	public bool FromTimedBox;

	[HideInInspector]
	public bool IsRandomCard;

	private Transform destination;

	private bool isInPosition;

	private bool isShown;

	private bool showing;

	private bool collectingFinal;

	private bool dataReceived;

	/// <summary>
	/// One-shot gate so the approach-time reveal check in Update runs once per card.
	/// </summary>
	private bool revealEffectBeforeCheck;

	/// <summary>
	/// 0 before any tap, 1 after a pre-reveal tap, 2 once collecting starts. Update reads 0 and 1
	/// to choose the animation that follows a shake.
	/// </summary>
	private int tapCount;

	/// <summary>
	/// Gate for Update; it is set only by Initialize.
	/// </summary>
	private bool showed;

	private bool floatingAnim;

	/// <summary>
	/// Indexed by (int)effectType + 1 in SetRevealEffectsBefore, so that sum must stay within 0–2
	/// for every non-Random effect type.
	/// </summary>
	public static Color[] CardColors = new Color[3]
	{
		new Color(0f, 0f, 0f, 1f),
		new Color(0.5568628f, 0.8784314f, 0.99607843f),
		new Color(0.99215686f, 0.8627451f, 0f)
	};

	public ICardContent cardContent;

	private BoxItem boxItem;

	private UICardsSpawnPage spawnPage;

	private CustomizationItemRarity defaultRarity;

	public bool IsShown => isShown;

	/// <summary>
	/// True from the start of CollectTask onward, not only after the flip finishes.
	/// </summary>
	public bool HasStartedCollecting => showing || isShown;

	public bool IsInPosition => isInPosition;

	public bool DataReceived => dataReceived;

	/// <summary>
	/// Resets the card to its face-down, not-arrived state. The canvas tap handler and collider
	/// stay off until CollectTask decides whether the content needs them.
	/// </summary>
	public void Initialize(Transform dest, UICardsSpawnPage page, CustomizationItemRarity startingRarity)
	{
		showed = true;
		destination = dest;
		spawnPage = page;
		defaultRarity = startingRarity;
		uiFront.SetActive(value: false);
		uiBack.SetActive(value: true);
		DestroyEffect.gameObject.SetActive(value: false);
		FxGlowAppear.gameObject.SetActive(value: false);
		EffectsBasedOnRarity.SetActive(value: false);
		FxDuplicatedItemSwap.gameObject.SetActive(value: false);
		FxOnAppear.SetActive(value: true);
		dataReceived = false;
		isInPosition = false;
		GetComponent<OnTapEvent>().SetCamera(GameManager.Instance.Elements3DRef.Cam);
		uiContainer.GetComponent<OnTapEvent>().SetCamera(GameManager.Instance.Elements3DRef.Cam);
		uiContainer.GetComponent<OnTapEvent>().enabled = false;
		uiContainer.GetComponent<BoxCollider>().enabled = false;
		Anim.Play("Card@Appear");
		// Random start rotation that Update then eases toward destination.rotation.
		base.transform.rotation = Quaternion.Euler(new Vector3(UnityEngine.Random.Range(-180f, 180f), UnityEngine.Random.Range(-80f, 80f), UnityEngine.Random.Range(-180f, 180f)));
		floatingAnim = false;
	}

	public void RefreshPage()
	{
		spawnPage.RefreshCards();
	}

	public void ChangeDest(Transform _destination)
	{
		destination = _destination;
	}

	/// <summary>
	/// Returns null for a null item or any type outside the switch. The prefab is parented under
	/// uiFront with its local layout kept, and both currency types share one prefab.
	/// </summary>
	public ICardContent InstantiateCardContent(BoxItem item)
	{
		if (item == null)
		{
			return null;
		}
		ICardContent result = null;
		switch (item.type)
		{
		case BoxItem.BoxItemType.customization:
			result = UnityEngine.Object.Instantiate(cardCustomizationItemPrefab, uiFront.transform, worldPositionStays: false);
			break;
		case BoxItem.BoxItemType.ballPower:
			result = UnityEngine.Object.Instantiate(cardBallPowerPrefab, uiFront.transform, worldPositionStays: false);
			break;
		case BoxItem.BoxItemType.clubQuantity:
			result = UnityEngine.Object.Instantiate(cardClubItemPrefab, uiFront.transform, worldPositionStays: false);
			break;
		case BoxItem.BoxItemType.softCurr:
		case BoxItem.BoxItemType.hardCurr:
			result = UnityEngine.Object.Instantiate(cardCurrencyPrefab, uiFront.transform, worldPositionStays: false);
			break;
		}
		return result;
	}

	/// <summary>
	/// dataReceived is set even when no content could be built, so taps can still proceed.
	/// Duplicate items get input disabled on their content.
	/// </summary>
	public void Setup(BoxItem item)
	{
		dataReceived = true;
		boxItem = item;
		cardContent = InstantiateCardContent(boxItem);
		quantityRoot.SetActive(value: false);
		if (cardContent != null)
		{
			cardContent.Setup(boxItem, this);
			cardContent.SetInputEnabled(!boxItem.IsDuplicate);
		}
	}

	/// <summary>
	/// Currency never shows a badge. For other items a quantity of 1 hides it and 3 shows "x3"; the
	/// text is written even while hidden.
	/// </summary>
	private void SetupQuantityBadge()
	{
		if (boxItem.type == BoxItem.BoxItemType.hardCurr || boxItem.type == BoxItem.BoxItemType.softCurr)
		{
			quantityRoot.SetActive(value: false);
			return;
		}
		quantityRoot.SetActive(boxItem.quantity > 1);
		tfQuantity.text = "x" + boxItem.quantity;
	}

	private void SetupNewTag()
	{
	}

	/// <summary>
	/// Children are matched by name against the rarity's ToString; every other child is switched
	/// off, and with no match all stay off.
	/// </summary>
	public void ActivateEffectBasedOnRarity(CustomizationItemRarity rarity)
	{
		EffectsBasedOnRarity.SetActive(value: true);
		int childCount = EffectsBasedOnRarity.transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			Transform child = EffectsBasedOnRarity.transform.GetChild(i);
			child.gameObject.SetActive(value: false);
			if (child.gameObject.name.Equals(rarity.ToString()))
			{
				child.gameObject.SetActive(value: true);
			}
		}
	}

	public void Refresh()
	{
		if (cardContent != null)
		{
			cardContent.Refresh();
		}
	}

	/// <summary>
	/// True only on the frame the mouse button goes down and the topmost raycast hit carries a
	/// Button or EventTrigger. This keeps clicks on overlay UI from also flipping the card.
	/// </summary>
	private bool TappedOnUI()
	{
		if (Input.GetMouseButtonDown(0))
		{
			PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
			pointerEventData.position = Input.mousePosition;
			List<RaycastResult> list = new List<RaycastResult>();
			EventSystem.current.RaycastAll(pointerEventData, list);
			if (list.Count > 0 && (list[0].gameObject.GetComponent<Button>() != null || list[0].gameObject.GetComponent<EventTrigger>() != null))
			{
				return true;
			}
		}
		return false;
	}

	public void OnCanvasTokenClick()
	{
		if (cardContent != null)
		{
			cardContent.OnClick();
		}
	}

	/// <summary>
	/// Guards run in order: a flip in progress, a UI click, not yet arrived, no data, already
	/// shown. Any of these ignores the tap.
	/// </summary>
	public void OnTokenClick()
	{
		if (showing)
		{
			return;
		}
		if (TappedOnUI())
		{
			return;
		}
		if (!isInPosition)
		{
			return;
		}
		if (!dataReceived)
		{
			return;
		}
		if (isShown)
		{
			return;
		}
		bool isDifferentRarity = false;
		if (cardContent != null)
		{
			isDifferentRarity = cardContent.IsDifferentRarityLevel(defaultRarity);
		}
		// The first qualifying tap sets tapCount to 1, so the next tap skips this block. If the
		// content plays no pre-reveal effect, the same tap falls through and collects.
		if (isDifferentRarity && tapCount != 1 && FromTimedBox)
		{
			tapCount = 1;
			IsRandomCard = false;
			if (CheckRevealEffectBefore())
			{
				GameAudioManager.Instance.PlaySound("menu_card_fx");
				return;
			}
		}
		tapCount = 2;
		// All three pre-reveal effects are hidden before the flip begins.
		revealEffectsBefore.SetActiveEffectByType(RevealEffectsTypes.Premium, active: false);
		revealEffectsBefore.SetActiveEffectByType(RevealEffectsTypes.Vip, active: false);
		revealEffectsBefore.SetActiveEffectByType(RevealEffectsTypes.Random, active: false);
		StartCoroutine(CollectTask());
		spawnPage.PrizeCollected(this);
	}

	private bool CheckRevealEffectBefore(bool shake = true, bool noExplosion = false, bool noBack = false)
	{
		if (cardContent != null)
		{
			return cardContent.CheckRevealEffectBefore(shake, noExplosion, noBack);
		}
		return false;
	}

	/// <summary>
	/// noExplosion turns off emission on the effect's particle systems. Random keeps its own start
	/// colour. When shake is on, Card@Shake plays, and Update watches it to switch the idle
	/// animation.
	/// </summary>
	public void SetRevealEffectsBefore(RevealEffectsTypes effectType, bool shake, bool noExplosion, bool noBack)
	{
		revealEffectsBefore.SetActiveEffectByType(effectType, active: true);
		ParticleSystem[] particleSystems = revealEffectsBefore.GetParticleSystems(effectType);
		if (particleSystems != null)
		{
			for (int i = 0; i < particleSystems.Length; i++)
			{
				ParticleSystem.EmissionModule emission = particleSystems[i].emission;
				emission.enabled = !noExplosion;
				if (effectType != RevealEffectsTypes.Random)
				{
					ParticleSystem.MainModule main = particleSystems[i].main;
					main.startColor = CardColors[(int)effectType + 1];
				}
			}
		}
		if (shake)
		{
			Anim.Play("Card@Shake");
		}
		else
		{
			revealEffectsBefore.SetShakeDispatcherEnable(effectType, shakeEnable: false);
		}
		if (noBack)
		{
			revealEffectsBefore.SetBackOverEnable(effectType, isActive: false);
		}
	}

	public void DestroyWithEffect()
	{
		StartCoroutine(DestroyWithEffectCoroutine());
	}

	/// <summary>
	/// Disabling then re-enabling the effect object restarts it; the card is destroyed after one
	/// second.
	/// </summary>
	private IEnumerator DestroyWithEffectCoroutine()
	{
		Anim.gameObject.SetActive(value: false);
		DestroyEffect.gameObject.SetActive(value: false);
		DestroyEffect.gameObject.SetActive(value: true);
		GameAudioManager.Instance.PlaySound("menu_card_destroy");
		yield return new WaitForSeconds(1f);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void OnDestroy()
	{
	}

	/// <summary>
	/// Setting showing first blocks further taps while the coroutine runs.
	/// </summary>
	private IEnumerator CollectTask()
	{
		showing = true;
		Anim.Play("Card@Collect");
		FxLight.SetActive(value: false);
		if (cardContent != null)
		{
			cardContent.OnStartRotation();
		}
		float fWait = Anim["Card@Collect"].length;
		// With a 1.4 s clip this waits 0.4 s, which is when the front is switched on mid-flip.
		float halfWait = fWait / 3.5f;
		yield return new WaitForSeconds(halfWait);
		uiFront.SetActive(value: true);
		// The card's own tap and collider are turned off. The canvas handler takes over only when
		// the content does not supply its own UI buttons.
		GetComponent<OnTapEvent>().enabled = false;
		GetComponent<BoxCollider>().enabled = false;
		bool useUiBtns = false;
		if (cardContent != null)
		{
			useUiBtns = cardContent.UseUiBtns();
		}
		if (!useUiBtns)
		{
			uiContainer.GetComponent<OnTapEvent>().enabled = true;
			uiContainer.GetComponent<BoxCollider>().enabled = true;
		}
		uiBack.SetActive(value: false);
		cardBack.SetActive(value: false);
		if (cardContent != null)
		{
			cardContent.OnShown();
			Vector2 size = cardContent.GetSize();
			// The light covers 93% of the content width and full height, and the content position
			// is scaled by 0.01 into the light's local space.
			FxLight.GetComponent<RectTransform>().sizeDelta = new Vector2(size.x * 0.93f, size.y);
			FxLight.GetComponent<RectTransform>().localPosition = cardContent.GetPos() * 0.01f;
		}
		FxGlowAppear.gameObject.SetActive(value: true);
		SetupQuantityBadge();
		// Waits until the collect clip passes 65%, or stops playing, before the post-flip reveal
		// effect.
		while (Anim.IsPlaying("Card@Collect") && Anim["Card@Collect"].normalizedTime < 0.65f)
		{
			yield return null;
		}
		IsRandomCard = false;
		if (CheckRevealEffectBefore(shake: true, noExplosion: false, noBack: true))
		{
			GameAudioManager.Instance.PlaySound("menu_card_fx");
		}
		yield return new WaitForSeconds(0.1f);
		// A duplicate is shown briefly, then after 1.2 s its content is destroyed and rebuilt from
		// swapItem.
		if (boxItem.IsDuplicate)
		{
			yield return new WaitForSeconds(1.2f);
			Anim.Play("CardDuplicate@Shake");
			FxDuplicatedItemSwap.gameObject.SetActive(value: true);
			yield return new WaitForSeconds(0.1f);
			cardContent.Destroy();
			cardContent = InstantiateCardContent(boxItem.swapItem);
			if (cardContent != null)
			{
				cardContent.Setup(boxItem.swapItem, this);
			}
			if (cardContent != null)
			{
				cardContent.OnStartRotation();
			}
			if (cardContent != null)
			{
				cardContent.OnShown();
			}
			yield return new WaitForSeconds(0.3f);
		}
		yield return new WaitForSeconds(0.3f);
		SetupNewTag();
		FxLight.SetActive(value: true);
		// The flags are updated before the page is notified, so the page sees IsShown as true.
		showing = false;
		isShown = true;
		spawnPage.OnEquipTokenShown(this);
		if (cardContent != null)
		{
			cardContent.OnEndRotation();
		}
		yield return new WaitForSeconds(0.3f);
	}

	private void Update()
	{
		if (!showed)
		{
			return;
		}
		// Cross-fades to the floating loop once the appear clip passes 70%; floatingAnim keeps
		// this to once.
		if (!floatingAnim && Anim.IsPlaying("Card@Appear") && Anim["Card@Appear"].normalizedTime > 0.7f)
		{
			Anim.CrossFade("Card@Floating", 1f);
			floatingAnim = true;
		}
		base.transform.position = Vector3.Lerp(base.transform.position, destination.position, TimeManager.deltaTime * MoveSpeed);
		float distance = Vector3.Distance(base.transform.position, destination.position);
		// Arrival means within 0.2 units; the Lerp approaches asymptotically, so an exact match is
		// not needed.
		isInPosition = distance <= 0.2f;
		// The threshold is re-rolled each frame between 0.2 and 0.8, so the check fires at varying
		// distances. Only non-timed-box cards run it, with no shake or explosion, but the gate is
		// set in both cases.
		if (!revealEffectBeforeCheck && distance < UnityEngine.Random.Range(0.2f, 0.8f) && distance > 0f && dataReceived)
		{
			if (!FromTimedBox)
			{
				CheckRevealEffectBefore(shake: false, noExplosion: true);
			}
			revealEffectBeforeCheck = true;
		}
		// Past 80% of the shake clip, an untapped card returns to floating and a card tapped once
		// holds the tap pose. At tapCount 2 nothing changes.
		if (Anim["Card@Shake"].normalizedTime >= 0.8f)
		{
			if (tapCount == 0)
			{
				Anim.CrossFade("Card@Floating");
			}
			else if (tapCount == 1)
			{
				Anim.CrossFade("Card@Tap");
			}
		}
		base.transform.rotation = Quaternion.Lerp(base.transform.rotation, destination.rotation, TimeManager.deltaTime * RotSpeed * ((!(distance < 0.1f)) ? 0.25f : 1f));
	}
}
