/*
 * A single shared component polls Unity input each frame through a strategy object and forwards
 * down, pressed and up events to every registered IInputReceiver. Awake installs the touch
 * strategy; both strategies read the receivers list directly through their owner reference. A
 * second instance destroys its own GameObject, keeping Instance pointed at the first.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputProvider : MonoBehaviour 
{
    public static InputProvider Instance { get; private set; }
	IInputProviderStrategy strategy;
	List<IInputReceiver> receivers = new List<IInputReceiver>();

	void Awake() 
	{
        if (Instance != null) { Destroy(gameObject); return; }
		Instance = this;

        strategy = new InputProviderStrategyTouch(this);
	}

	void Update() 
	{
		strategy.Execute();
	}

	public void AddReceiver(IInputReceiver receiver) 
	{
		// Duplicates are ignored, so a receiver registered more than once still gets each event
		// only once.
		if(!receivers.Contains(receiver))
			receivers.Add(receiver);
	}

	public void RemoveReceiver(IInputReceiver receiver)
	{
		receivers.Remove(receiver);
	}

	class InputProviderStrategyMouse : IInputProviderStrategy {
		InputProvider owner;
		public InputProviderStrategyMouse(InputProvider owner) 
		{
			this.owner = owner;
		}

		void ICommand.Execute() 
		{
			// The three button checks are independent, so in the frame the button goes down both
			// OnInputDown and OnInputPressed are sent.
			if (Input.GetMouseButtonDown(0))
			{
				for (int i = 0; i < owner.receivers.Count; i++) {
					owner.receivers[i].OnInputDown(Input.mousePosition);
				}
			}
  
			if (Input.GetMouseButton(0))
			{
				for (int i = 0; i < owner.receivers.Count; i++) {
					owner.receivers[i].OnInputPressed(Input.mousePosition);
				}
			}

			if (Input.GetMouseButtonUp(0))
			{
				for (int i = 0; i < owner.receivers.Count; i++) {
					owner.receivers[i].OnInputUp(Input.mousePosition);
				}
			}
		}
	}

	class InputProviderStrategyTouch : IInputProviderStrategy {
		InputProvider owner;
		public InputProviderStrategyTouch(InputProvider owner) 
		{
			this.owner = owner;
		}

		void ICommand.Execute() 
		{
            // Only the first touch is used: Began sends down, Ended sends up, Moved and Stationary
            // send pressed, and a Canceled phase matches none of them.
            if (Input.touchCount > 0)
            {
                Touch oneTouch = Input.GetTouch(0);
                if (oneTouch.phase == TouchPhase.Began)
                {
                    for (int i = 0; i < owner.receivers.Count; i++)
                    {
                        owner.receivers[i].OnInputDown(oneTouch.position);
                    }
                }

                if (oneTouch.phase == TouchPhase.Ended)
                {
                    for (int i = 0; i < owner.receivers.Count; i++)
                    {
                        owner.receivers[i].OnInputUp(oneTouch.position);
                    }
                }

                if (oneTouch.phase == TouchPhase.Moved || oneTouch.phase == TouchPhase.Stationary)
                {
                    for (int i = 0; i < owner.receivers.Count; i++)
                    {
                        owner.receivers[i].OnInputPressed(oneTouch.position);
                    }
                }
            }
		}
	}

	interface IInputProviderStrategy : ICommand {
	}
}
