using UnityEngine;

/// <summary>
/// Parent Class of all UI Elements.
/// Ensures they will be associated with the correct Canvas Layers
/// </summary>
public abstract class UIObject : MonoBehaviour,IShowable,IShowableEvents,IHideable,IHideableEvents,IOffset
{
	/// <summary>
	/// Filled in Awake or, failing that, by Setup.
	/// </summary>
	[HideInInspector]public RectTransform MyRectTransform;

	public OffsetType BaseOffset{get;protected set;}
	public int Offset{get;set;}

	#region Events
	public event System.Action<UIObject> ShowStart;
   	public event System.Action<UIObject> ShowEnd;

	public event System.Action<UIObject> HideStart;
   	public event System.Action<UIObject> HideEnd;
	#endregion

	protected virtual void Awake()
	{
		MyRectTransform = GetComponent<RectTransform>();
	}

	/// <summary>
	/// Also used by UIManager when Showing Menus
	/// </summary>
	protected virtual void InvokeShowStart()
    {
        // The event is null while nothing has subscribed.
        if (ShowStart != null)  ShowStart(this);
    }

	/// <summary>
	/// Also used by UIManager when Showing Menus
	/// </summary>
	protected virtual void InvokeShowEnd()
    {
        if (ShowEnd != null)  ShowEnd(this);
    }

	/// <summary>
	/// Also used by UIManager when Hiding Menus
	/// </summary>
	protected virtual void InvokeHideStart()
    {
        if (HideStart != null)  HideStart(this);;
    }

	/// <summary>
	/// Also used by UIManager when Hiding Menus
	/// </summary>
	protected virtual void InvokeHideEnd()
    {
        if (HideEnd != null)  HideEnd(this);
    }

	public virtual void OnBackButton()
	{
	
	}

	public virtual void PlayShowSound()
	{

	}

	public virtual void PlayHideSound()
	{

	}

	/// <summary>
	/// Initializes the menu and sets it to the <see cref="UIManager"/> <see cref="Canvas"/> and sets its active state to false.
	/// </summary>
	public void Setup()
	{
		// Make the UIObject a child of the UIManagers canvas container and ensure it is using the normalized scale
		this.gameObject.transform.SetParent(UIManager.Instance.CanvasForeground, false);
		// Parenting keeps local values, so reset scale to one whatever the prefab stored.
		this.gameObject.transform.localScale = Vector3.one;

		// Awake does not run on an inactive object, so Setup may be called before it has assigned
		// this.
		if(MyRectTransform == null)
		{
			MyRectTransform =  this.GetComponent<RectTransform>();
		}
		
		// Centres it on its anchors; deactivating last leaves it hidden until shown.
		MyRectTransform.anchoredPosition = Vector2.zero;
		this.gameObject.SetActive(false);
	}

    public abstract T Show<T>() where T : UIObject;
    public abstract T Hide<T>() where T : UIObject;
    public abstract void HideAll<T>() where T : UIObject;
    public abstract void Hide(UIObject obj);
    public abstract void Show(UIObject obj);
}
