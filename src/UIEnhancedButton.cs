using UnityEngine;
using System.Collections.Generic;
using DALTETEC.Core;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIEnhancedButton : Button, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {

	// Settings
	[SerializeField]
	public RectTransform ContentRT;

	[SerializeField]
	public UIEnhancedButtonConfig Config;

	[SerializeField]
	public bool playClickSound = true;

	[SerializeField]
	public ButtonClickedEvent onClick;

	private Vector3 originalScale;

	private bool isAnimating;
	private float pressCursor;
	private float releaseCursor;

	private const float deltaBetweenClicks = 0.2f;

	private static float lastClickTime = 0f;
	private static List<UIEnhancedButton> downStateButtons = new List<UIEnhancedButton>();

	protected override void OnEnable() {

		if (Application.isPlaying) {

			base.OnEnable();

			// Restaurar al principio
			if (ContentRT != null) {
				ContentRT.localScale = originalScale;
			}

			pressCursor = 0;
			releaseCursor = 1;
		}
	}

	protected override void Awake() {

		if (Application.isPlaying) {

			if (ContentRT != null) {
				originalScale = ContentRT.localScale;
			}
		}
	}

	void Update() {

		if (Application.isPlaying && Config != null) {

			float alpha = 0f;

			// Animar e interpolar entre la escala original y el tamaño al pulsar
			if (isAnimating) {
				alpha = AnimationData.Animate(Config.AnimationDataOnPress, ref pressCursor);
			}
			else {
				alpha = AnimationData.Animate(Config.AnimationDataOnRelease, ref releaseCursor);
			}

			Vector3 into = originalScale * Config.ResizeRate;
			Vector3 from = originalScale;

			// Animar el transform del boton
			if (ContentRT != null) {
				ContentRT.localScale = from + ((into - from) * alpha);
			}

			// Restore size when the object gets disabled
			if (!interactable && ContentRT != null) {
				ContentRT.localScale = originalScale;
			}
		}
		else {
			// Estamos en modo edicion del prefab
		}
	}

	public override void OnPointerClick(PointerEventData eventData) {

		if (!interactable) {
			return;
		}

		float time = TimeManager.time;

		// A small test to prevent two clicks at the same time :(
		if (time - lastClickTime <= deltaBetweenClicks) {
			return;
		}

		lastClickTime = time;

		// Force all buttons out of their press state
		for (int i = 0; i < downStateButtons.Count; ++i) {
			downStateButtons[i].AnimateBack();
		}

		foreach (UIEnhancedButton button in downStateButtons) {
			button.isAnimating = false;
			if (button.ContentRT != null) {
				button.ContentRT.localScale = button.originalScale;
			}
		}
		downStateButtons.Clear();

		if (playClickSound) {
			GameAudioManager.Instance.PlaySound("click");
		}

		base.onClick.Invoke();
		onClick.Invoke();
	}

	public override void OnSubmit(BaseEventData eventData) {

		bool canPress = IsActive() && IsInteractable();

		base.OnSubmit(eventData);

		if (canPress) {
			onClick.Invoke();
		}
	}

	private void AnimateBack() {

		downStateButtons.Remove(this);

		if (isAnimating && Config != null) {

			// The button is still animating, revert its current state
			isAnimating = false;
			
			if (Config.AnimationDataOnRelease.IsInterruptable) {
				// Start from the beginning
				pressCursor = 0f;
				releaseCursor = 1f - pressCursor;
			} else {
				// Just stop it
				pressCursor = 0f;
				releaseCursor = 0f;
			}
			
		}
	}

	private void AnimateForward() {

		downStateButtons.Add(this);

		isAnimating = true;

		if (Config != null && !Config.AnimationDataOnPress.IsInterruptable) {
			// No interruptable by default, start animating from the point the release animation is
			pressCursor = 1f - releaseCursor;
			releaseCursor = 0f;
		} else {
			// Start from the beginning
			pressCursor = 0f;
			releaseCursor = 0f;
		}
	}

	void IPointerDownHandler.OnPointerDown(PointerEventData eventData) {

		if (!interactable) {
			return;
		}

		AnimateForward();
	}
	
	void IPointerUpHandler.OnPointerUp(PointerEventData eventData) {

		if (!interactable) {
			return;
		}

		AnimateBack();
	}

	void IPointerExitHandler.OnPointerExit(PointerEventData eventData) {

		if (!interactable) {
			return;
		}

		// Si estamos buscando que el boton sea input tactil y lo soltamos fuera perdemos el input
		
		if (isAnimating && Config != null) {
			
			// The button is still animating, revert its current state
			isAnimating = false;
			
			if (Config.AnimationDataOnRelease.IsInterruptable) {
				// Start from the beginning
				pressCursor = 0f;
				releaseCursor = 1f - pressCursor;
			} else {
				// Just stop it
				pressCursor = 0f;
				releaseCursor = 0f;
			}
		}
	}

}
