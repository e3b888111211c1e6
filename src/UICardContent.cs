/*
 * Base card content that a card drives through virtual hooks, most of them no-ops or defaults
 * here. Setup stores the box item and card, then places this object at sibling slot 2 at 1/100
 * scale. If a subclass sets useUiBtns before OnShown, each Button beneath gets a collider and tap
 * components so it can be pressed through the 3D camera. SetInputEnabled then toggles those button
 * wrappers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICardContent : MonoBehaviour, ICardContent
{
	private BoxItem boxItem;

	private UICard uiCard;

	protected bool useUiBtns;

	protected bool inputsEnabled = true;

	private List<OnTapEventToButton> tapEventToBtns = new List<OnTapEventToButton>();

	public BoxItem BoxItemRef => boxItem;

	public UICard UICardRef => uiCard;

	public virtual void Setup(BoxItem boxItem, UICard uiCard)
	{
		this.boxItem = boxItem;
		this.uiCard = uiCard;
		base.transform.SetSiblingIndex(2);
		base.transform.localPosition = Vector3.zero;
		base.transform.localScale = Vector3.one * 0.01f;
		base.transform.localRotation = Quaternion.identity;
	}

	public virtual bool UseUiBtns()
	{
		return useUiBtns;
	}

	public virtual void OnClick()
	{
	}

	public virtual void Destroy()
	{
		Object.Destroy(base.gameObject);
	}

	public virtual void OnStartRotation()
	{
	}

	public virtual void OnShown()
	{
		if (useUiBtns)
		{
			// Each call adds a new set of collider and tap components and replaces the stored
			// list.
			tapEventToBtns = AddTapEventsToBtns();
		}
	}

	public virtual void OnEndRotation()
	{
	}

	public virtual void Refresh()
	{
	}

	public virtual bool IsDifferentRarityLevel(CustomizationItemRarity rarityDefault)
	{
		return false;
	}

	public virtual bool CheckRevealEffectBefore(bool shake, bool noExplosion, bool noBack)
	{
		return false;
	}

	public void SetInputEnabled(bool value)
	{
		// The flag is kept so that wrappers created later by OnShown start in the same state.
		inputsEnabled = value;
		int count = tapEventToBtns.Count;
		for (int i = 0; i < count; i++)
		{
			tapEventToBtns[i].IsEnabled = value;
		}
	}

	public virtual Vector2 GetSize()
	{
		return GetComponent<RectTransform>().sizeDelta * base.transform.localScale.x;
	}

	public virtual Vector3 GetPos()
	{
		return GetComponent<RectTransform>().localPosition;
	}

	protected List<OnTapEventToButton> AddTapEventsToBtns()
	{
		List<OnTapEventToButton> result = new List<OnTapEventToButton>();
		Button[] componentsInChildren = GetComponentsInChildren<Button>(includeInactive: true);
		foreach (Button target in componentsInChildren)
		{
			RectTransform component = target.GetComponent<RectTransform>();
			BoxCollider boxCollider = target.gameObject.AddComponent<BoxCollider>();
			float z = GlobalSiblingIndexCoeff(base.transform, target.transform);
			// Depth grows slightly with hierarchy position: a z of 104 gives 10.104.
			boxCollider.size = new Vector3(component.rect.width, component.rect.height, 10f + z * 0.001f);
			// The centre is offset by the pivot: pivot (0,1) on a 100x40 rect gives a centre of
			// (-50,-20,0).
			boxCollider.center = new Vector3((component.pivot.x - 0.5f) * boxCollider.size.x, (0.5f - component.pivot.y) * boxCollider.size.y, 0f);
			OnTapEvent onTapEvent = target.gameObject.AddComponent<OnTapEvent>();
			onTapEvent.Mask = Manager<BoxesManager>.Get().CardsUIBtnsLayerMask;
			onTapEvent.Distance = 999f;
			onTapEvent.SetCamera(GameManager.Instance.Elements3DRef.Cam);
			OnTapEventToButton onTapEventToButton = target.gameObject.AddComponent<OnTapEventToButton>();
			onTapEventToButton.IsEnabled = inputsEnabled;
			result.Add(onTapEventToButton);
		}
		return result;
	}

	/// <summary>
	/// Walks up from tr to rootTr, adding each transform's sibling index plus 100 times its step
	/// count; tr must lie under rootTr. A button at index 3 under a child at index 1 gives 3 + (1 +
	/// 100) = 104.
	/// </summary>
	private float GlobalSiblingIndexCoeff(Transform rootTr, Transform tr, int ancestor = 0, float siblingIndex = 0f)
	{
		if (rootTr == tr)
		{
			return siblingIndex;
		}
		return GlobalSiblingIndexCoeff(rootTr, tr.parent, ancestor + 1, siblingIndex + (float)tr.GetSiblingIndex() + (float)ancestor * 100f);
	}
}
