/*
 * Shows a floating hard-currency reward. Setup places it at the spawn point with z set to -0.5,
 * shows "+amount", restarts the animation and resets a 1.5-second countdown. Update then calls the
 * timeout action on every frame once the countdown reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIHardCurrencyFeedback : MonoBehaviour {
	// ANIM
	public Animation anim;
	// TEXT
	public Text tfAmount;

	private UnityEngine.Events.UnityAction onTimeoutAction;

	private float cd = 1.5f;

	public void Setup(Vector3 spawnPos, int amount, UICurrencyFeedback currencyFeedback, UnityAction onTimeoutAction = null) {

		this.cd = 1.5f;
		this.onTimeoutAction = onTimeoutAction;

		Vector3 pos = spawnPos;
		pos.z = -0.5f;

		transform.position = pos;
		tfAmount.text = "+" + amount.ToString();
		GameUtils.Reset(anim);
		anim.Play();
	}

	void Update()
	{
		// Dev optim: Hacky / Nasty
		this.cd -= UnityEngine.Time.deltaTime;
		if(cd <= 0 && onTimeoutAction != null)
		{
			onTimeoutAction();
		}
	}
}
