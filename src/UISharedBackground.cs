/*
 * A shared background placed at the Background offset. Show returns itself unchanged when the
 * object is already active in the hierarchy.
 */
using UnityEngine;

public class UISharedBackground : UISharedObject
{

    public bool SkipAnimation
    {
        get { return skipAnimation; }
        set { skipAnimation = value; }
    }

    protected override void Awake()
    {
        base.Awake();

        BaseOffset = OffsetType.Background;
    }

    public override T Show<T>() 
    {
        //Trigger animation if needed
        if (gameObject.activeInHierarchy == true)
        {
            return this as T;
        }
        return base.Show<T>();
    }

    public override T Hide<T>() 
    {

		// Both hide hooks run at once, and the object is then deactivated without any animation.
		InvokeHideStart();

		//Trigger animation now the if needed
		InvokeHideEnd();

		//Be hidding now!
		gameObject.SetActive (false);

        return this as T;
    }
}
