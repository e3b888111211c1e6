/*
 * Moves the 3D UI camera to a pose configured for each UI state. The inspector list of
 * UITransitionStateData gives each state its camera target and timing. SetState picks the entry
 * and either snaps the camera there or starts a transition; Update then advances it through three
 * phases: delay, eased movement and wait. Awake reads the first list entry, so the list must not
 * be empty.
 */
using System;
using System.Collections.Generic;
using DALTETEC.Math;
using UnityEngine;

/// <summary>
/// Per-state settings: seconds of delay before moving, the movement duration, seconds to wait after
/// arriving, and the camera target. A null target means the state shows no 3D camera.
/// </summary>
[Serializable]
public class UITransitionStateData
{
	public UITransitionManager.UIStates state;
	public float delayTimeBefore;
	public float duration;
	public float waitTimeAfter;
	public Transform StateCameraTransform;
}

public class UITransitionManager : MonoBehaviour 
{
	public static UITransitionManager Instance = null;

	public enum UIStates
	{
		Default = -1,
		Connecting = 0,
		Main = 1,
		Tiers = 2,
		Social = 3,
		Options = 4,
		Equips = 5,
		Shop = 6,
		
		Gameplay = 10
	}

	public Transform UI3DCameraTranform;

	[NonSerialized] public float MovementDuration = 0.5f;
	[NonSerialized] public float DelayDuration;
	[NonSerialized] public float WaitDuration;

	public List<UITransitionStateData> transitions = new List<UITransitionStateData>();
	private UITransitionStateData currentStateData;

	private Vector3 startPosition;
	private Quaternion startRotation;

	private Vector3 defaultPosition;

	private float startMovementTime = -1.0f;

	private bool isInTransition = false;
	private bool directToState = false;
	public bool IsMoving
	{
		get { return isInTransition; }
	}

	/// <summary>
	/// Unity calls Reset in the editor when the component is added or reset; here it finds the
	/// child object named UI3DCamera.
	/// </summary>
	void Reset()
	{
		UI3DCameraTranform = transform.Find ("UI3DCamera");
		if (transitions == null)
			transitions = new List<UITransitionStateData> ();
	}

	// Use this for initialization
	void Awake () 
	{
		Instance = this;
		currentStateData = transitions[0];
		// Snaps straight to the Default state's pose without a transition.
		SetState(UIStates.Default, true);
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateTransition();
	}

	/// <summary>
	/// Linear search: the first entry with the wanted state wins, and null is returned when none
	/// matches.
	/// </summary>
	public UITransitionStateData GetTransitionStateData(UIStates wantedState)
	{
		for (int i = 0; i < transitions.Count; ++i)
		{
			if (transitions[i].state == wantedState)
			{
				return transitions[i];
			}
		}
		return null;
	}

	public UIStates GetState()
	{
		return currentStateData.state;
	}

	public void SetState(UIStates state, bool _directToState = false)
	{
		// A request for the state that is already transitioning is ignored. A state with no list
		// entry keeps the previous state's data.
		if (currentStateData.state == state && isInTransition == true)
			return;

		directToState = _directToState;

		for (int i = 0; i < transitions.Count; ++i)
		{
			if (transitions[i].state == state)
			{
				currentStateData = transitions[i];
				break ;
			}
		}

		// States without a camera target hide the 3D camera and start no transition.
		if (currentStateData.StateCameraTransform == null)
		{
			if (UI3DCameraTranform == null)
				UI3DCameraTranform = transform.Find ("UI3DCamera");
			UI3DCameraTranform.gameObject.SetActive(false);
			return ;
		}
		else
			UI3DCameraTranform.gameObject.SetActive(true);

		if (directToState == false)
			StartCameraTransition();
		else
			SetPosition(currentStateData.StateCameraTransform);
	}

	public void SetPosition(Transform to)
	{
		if (UI3DCameraTranform == null)
			return ;

		if (to == null)
			return;
						
		UI3DCameraTranform.position = to.position;
		UI3DCameraTranform.rotation = to.rotation;
	}

	public void StartCameraTransition()
	{
		if (UI3DCameraTranform == null)
			return ;
		
		if (currentStateData.StateCameraTransform == null)
			return;
		
		startPosition = UI3DCameraTranform.position;
		startRotation = UI3DCameraTranform.rotation;

		//Read the correct delat and wait times
		MovementDuration = currentStateData.duration;

		DelayDuration = currentStateData.delayTimeBefore;
		// A non-negative delay clears the movement start time, so movement waits until the delay
		// has run out.
		if (DelayDuration >= 0.0f)
			startMovementTime = -1.0f;


		isInTransition = true;
	}

	private void UpdateTransition()
	{	
		if (UI3DCameraTranform == null)
			return ;
		
		if (currentStateData.StateCameraTransform == null)
			return;

		float time = Time.time;
		if (isInTransition)
		{
			//Check delay dutation
			if(DelayDuration >= 0.0f)
			{
				DelayDuration -= Time.deltaTime;
				// When the delay drops below zero, movement starts from the current frame's time.
				if (DelayDuration < 0.0f)
				{
					startMovementTime = time;
				}
			}
			//It should be doing included in the delay check!
			if (startMovementTime > 0.0f)
			{
				float animCompletionTime = Mathf.Max ((time - startMovementTime), 0.0f);

				float T = DALTETECEasing.EaseInOutQuad(Mathf.Min(1.0f, animCompletionTime / currentStateData.duration), 0, 1.0f, 1.0f);
				UI3DCameraTranform.position = Vector3.Lerp(startPosition, currentStateData.StateCameraTransform.position	, T);
				UI3DCameraTranform.rotation = Quaternion.Lerp(startRotation, currentStateData.StateCameraTransform.rotation, T);

				// On completion the camera snaps exactly onto the target and the wait phase
				// begins.
				if(animCompletionTime >= currentStateData.duration)
				{
					startMovementTime = -1.0f;
					UI3DCameraTranform.position = currentStateData.StateCameraTransform.position;
					UI3DCameraTranform.rotation = currentStateData.StateCameraTransform.rotation;
					WaitDuration = currentStateData.waitTimeAfter;
				}
			}
			//Window between camera movement and going back to the game
			if (WaitDuration >= 0.0f && startMovementTime < 0.0f && DelayDuration < 0.0f)
			{
				// The wait runs only after both the delay and the movement have ended. Example: a
				// delay of 0.2, duration of 0.5 and wait of 0.3 keep IsMoving true for about one
				// second.
				WaitDuration -= Time.deltaTime;
				if (WaitDuration <= 0.0f)
				{
					isInTransition = false;
				}
			}
		
		}
	}
}
