/*
 * Runs a UI object's show and hide transitions through optional clips on its Animation component.
 * Show and Hide check UIManager approval and raise the start event. They then either finish at
 * once or play the clip and start a Timer of the clip's length, and Update ends the transition
 * when that timer runs out. HideAll finishes at once, with no approval check or animation.
 */
using UnityEngine;

public abstract class UIAnimatedObject : UIObject
{
    // Fields
    [Header("UIAnimatedObject props")]
    public AnimationClip ShowAnimationClip;
    public AnimationClip HideAnimationClip;
    public Animation Animation;
    /// <summary>
    /// One-shot flag: when it is set, the next Show skips the clip and finishes at once, and that
    /// branch clears it again.
    /// </summary>
    protected bool skipAnimation;
    private Timer animationTimer;

    // Properties
    public bool IsAnimating
    {
        get
        {
            return Animation != null && Animation.isPlaying;
        }
    }

    // Methods
    public override void Hide(UIObject obj)
    {
        // Direct calls are rejected unless UIManager has approved this object for hiding; with no
        // UIManager the check is skipped.
        if (UIManager.Instance != null && !UIManager.Instance.IsApprovedToBeHidden(this))
        {
            throw new System.Exception("Object " + name + " should be hidden by calling UIManager.Instance.Hide!!");
        }
        InvokeHideStart();
        if (Animation != null)
        {
            Animation.Stop();
            if (HideAnimationClip != null)
            {
                Animation.clip = HideAnimationClip;
                Animation.Rewind();
                Animation.Play(HideAnimationClip.name);
                animationTimer = new Timer(HideAnimationClip.length);
                animationTimer.Reset();
                animationTimer.Play();
            }
        }
        // Without an Animation or a hide clip there is nothing to wait for, so HideEnd fires and
        // the object deactivates within this call.
        if (Animation == null || HideAnimationClip == null)
        {
            InvokeHideEnd();
            gameObject.SetActive(false);
        }
    }

    public override T Hide<T>()
    {
        Hide((UIObject)null);
        return this as T;
    }

    public override void HideAll<T>()
    {
        InvokeHideStart();
        InvokeHideEnd();
        gameObject.SetActive(false);
    }

    public override void Show(UIObject obj)
    {
        if (UIManager.Instance != null && !UIManager.Instance.IsApprovedToBeShown(this))
        {
            throw new System.Exception("Object " + name + " should be shown by calling UIManager.Instance.Show!!");
        }
        // Offset goes back to the base value here; UIPopupSystem raises it afterwards by stack
        // position.
        Offset = (int)BaseOffset;
        gameObject.SetActive(true);
        InvokeShowStart();
        if (Animation != null)
        {
            Animation.Stop();
            if (ShowAnimationClip != null && !skipAnimation)
            {
                Animation.clip = ShowAnimationClip;
                GameUtils.Reset(Animation);
                Animation.Play();
                animationTimer = new Timer(ShowAnimationClip.length);
                animationTimer.Reset();
                animationTimer.Play();
            }
        }
        if (Animation == null || ShowAnimationClip == null || skipAnimation)
        {
            InvokeShowEnd();
            skipAnimation = false;
        }
    }

    public override T Show<T>()
    {
        Show((UIObject)null);
        return this as T;
    }

    protected virtual void Update()
    {
        if (Animation != null && Animation.isPlaying)
        {
            // Created here when the Animation is playing but Show or Hide started no timer, using
            // the show clip's length.
            if (animationTimer == null)
            {
                animationTimer = new Timer(ShowAnimationClip.length);
                animationTimer.Reset();
                animationTimer.Play();
            }
            animationTimer.Update(Time.deltaTime);
            if (animationTimer.IsTimeUp && ShowAnimationClip != null && Animation.IsPlaying(ShowAnimationClip.name))
            {
                // Jumping to the clip's end and sampling applies its final pose before stopping,
                // so the object does not stay on whatever frame the timer cut off.
                Animation[ShowAnimationClip.name].normalizedTime = 1f;
                Animation.Sample();
                Animation.Stop();
                InvokeShowEnd();
            }
            if (animationTimer.IsTimeUp && HideAnimationClip != null && Animation.IsPlaying(HideAnimationClip.name))
            {
                InvokeHideEnd();
                Animation.Stop();
                gameObject.SetActive(false);
            }
        }
    }
}
