using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI属性遮罩
/// </summary>
public class UIFader : UISharedObject
{
    public delegate void RulesCheckFunction(bool bScored);

    public CanvasGroup fadeGo;
    public Image fadeGoImage;
    public Image[] subImages;

    private float fadeStartValue = 0f;
    private float fadeEndValue = 0f;
    private float fadeValue = 0f;
    private float fadeEndTime = -1f;    // Time when the current fade finishes (-1 when off)
    private float fadeStartTime = -1f;    // Time when the current fade starts (-1 when off)
    private bool fadingToBlack = false; // Is current fade towards black or towards transparent?
    private bool fadingToTransparent = false; // Is current fade towards black or towards transparent?

    public float Alpha
    {
        get { return fadeGo.alpha;  }
    }

    public bool IsActive()
    {
        return fadeGo.alpha != 0;
    }

    void Reset()
    {
        fadeGo = GameObject.Find("FadeGo").GetComponent<CanvasGroup>();
        fadeGoImage = GameObject.Find("FadeGo").GetComponent<Image>();
    }

    protected override void Awake()
    {
        base.Awake();
        BaseOffset = OffsetType.Fader;
        ResetFade();
    }

    void LateUpdate()
    {
        if (!fadeGo.gameObject.activeSelf)
        {
            return;
        }

        // Manage the fade
        if (fadeEndTime > 0 && Time.realtimeSinceStartup >= fadeStartTime)
        {
            if (fadeEndTime > fadeStartTime)
            {
                float curTime = Time.realtimeSinceStartup;
                float blend = Mathf.Clamp01((curTime - fadeStartTime) / (fadeEndTime - fadeStartTime));
                float transparency = 1f - blend;
                fadeValue = (fadeStartValue * transparency) + (fadeEndValue * blend);

                if (curTime > fadeEndTime)
                {
                    fadeValue = fadeEndValue;
                    fadeEndTime = -1f;
                    // The fader object is only deactivated when a fade has finished at zero. While
                    // inactive, LateUpdate returns early.
                    if (fadeValue <= 0)
                    {
                        fadeGo.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                fadeValue = fadeEndValue;
                fadeEndTime = -1f;
            }

            fadeGo.alpha = fadeValue;
            // Input is blocked only while the overlay is mostly opaque, above 0.4.
            bool show = fadeValue > 0.4f;
            if (show != fadeGo.blocksRaycasts)
            {
                fadeGo.blocksRaycasts = show;
            }
        }
    }

    /// <summary>
    /// Resets the fade starting it as a valid fade.
    /// </summary>
    public void ResetFade()
    {
        // This leaves the fader inactive and at alpha 0 with no fade pending.
        fadeEndTime = -1f;
        fadeStartTime = -1f;
        fadeValue = 0f;
        fadeEndTime = -1;
        fadeGo.alpha = 0;
        fadeGoImage.color = Color.black;
        for (int i = 0; i < subImages.Length; i++)
            subImages[i].color = Color.black;
        fadeGo.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fades to black.
    /// </summary>
    /// <param name='t'>
    /// Time length of fade.
    /// </param>
    /// <param name='delay'>
    /// Optional delay to fade. Used when starting game levels to delay fade by X seconds.
    /// </param>
    private void FadeToBlack(float t, float delay = 0)
    {
        // Should we fade to black?
        if (!fadingToTransparent && fadeValue != 0)
        {
            return;
        }

        fadingToTransparent = false;
        fadingToBlack = true;

        // A zero length shows full black at once. With fadeEndTime at -1, LateUpdate leaves the
        // alpha at 1.
        if (t == 0f)
        {
            ResetFade();
            fadeGo.gameObject.SetActive(true);
            fadeValue = fadeStartValue = fadeEndValue = 1;
            fadeGo.alpha = 1;
        }
        else
        {
            FadeIn(Mathf.Clamp(t, 0f, t), Color.black, delay, 0);
        }
    }

    /// <summary>
    /// Unfades from black.
    /// </summary>
    /// <param name='t'>
    /// Time length of fade.
    /// </param>
    /// <param name='delay'>
    /// Optional delay to fade. Used when starting game levels to delay fade by X seconds.
    /// </param>
    private void FadeToTransparent(float t, float delay = 0)
    {
        // Should we fade to transparent?
        if (!fadingToBlack && fadeValue != 1)
        {
            return;
        }

        fadingToTransparent = true;
        fadingToBlack = false;
        FadeOut(Mathf.Clamp(t, 0f, t), Color.black, delay, 1);
    }

    public void FadeInAndOut(float fWait, float fIn, float fOut, RulesCheckFunction pFunction = null, bool bScoredParam = false)
    {
        // Ignored while the overlay is already showing, so sequences never overlap.
        if (fadeGo.gameObject.activeInHierarchy)
        {
            return;
        }
        StartCoroutine(FadeInAndOutTask(fWait, fIn, fOut, pFunction, bScoredParam));
    }

    private IEnumerator FadeInAndOutTask(float fWait, float fIn, float fOut, RulesCheckFunction pFunction, bool bScoredParam)
    {
        yield return new WaitForSeconds(fWait);
        FadeToBlack(fIn);
        // Waits a little past the fade-in so the callback runs once the screen is covered.
        yield return new WaitForSeconds(fIn + 0.1f);
        if(pFunction != null)
        {
            pFunction(bScoredParam);
        }
        FadeToTransparent(fOut);
    }

    /// <summary>
    /// Fade in the overlay from current fade value to fully opaque. 1 second duration.
    /// </summary>
    public void FadeIn()
    {
        FadeIn(1);
    }
    /// <summary>
    /// Fade in the overlay from current fade value to fully opaque.
    /// </summary>
    public void FadeIn(float duration)
    {
        FadeIn(duration, Color.black);
    }

    /// <summary>
    /// Fade in the overlay from current fade value to fully opaque.
    /// </summary>
    public void FadeIn(float duration, Color color)
    {
        FadeIn(duration, color, 0);
    }

    public void FadeIn(float duration, Color color, float delay, float startingValue = 0)
    {
        if (null == fadeGo)
        {
            return;
        }
        fadeGo.gameObject.SetActive(true);

        // A negative startingValue keeps the current fadeValue, so the fade continues from
        // wherever it is.
        if (startingValue >= 0)
        {
            fadeValue = startingValue;
        }

        fadeGoImage.color = color;
        for (int i = 0; i < subImages.Length; i++)
            subImages[i].color = color;
        // Uses real time, so fades keep running when Time.timeScale is 0. The delay pushes the
        // start time forward, and LateUpdate waits until then.
        fadeStartTime = Time.realtimeSinceStartup + delay;
        fadeStartValue = fadeValue;
        fadeEndValue = 1;
        // Duration is scaled by the distance left to cover. Starting at 0.5 with duration 2 gives
        // a 1 second fade, so a partial fade keeps the same speed as a full one.
        fadeEndTime = fadeStartTime + (duration * (fadeEndValue - fadeStartValue));
    }

    /// <summary>
    /// Fade out the overlay from current fade value to fully transparent and deactivate fade object. 1 second duration.
    /// </summary>
    public void FadeOut()
    {
        FadeOut(1);
    }
    /// <summary>
    /// Fade out the overlay from current fade value to fully transparent and deactivate fade object.
    /// </summary>
    public void FadeOut(float duration)
    {
        FadeOut(duration, Color.black);
    }

    /// <summary>
    /// Fade out the overlay from current fade value to fully transparent and deactivate fade object.
    /// </summary>
    public void FadeOut(float duration, Color color)
    {
        FadeOut(duration, color, 0, 1);
    }

    public void FadeOut(float duration, Color color, float delay, float startingValue = 1)
    {
        if (null == fadeGo)
        {
            return;
        }
        fadeGo.gameObject.SetActive(true);

        if (startingValue >= 0)
        {
            fadeValue = startingValue;
        }

        fadeGoImage.color = color;
        for (int i = 0; i < subImages.Length; i++)
            subImages[i].color = color;
        fadeStartTime = Time.realtimeSinceStartup + delay;
        fadeStartValue = fadeValue;
        fadeEndValue = 0;
        // Same scaling as FadeIn. Starting at 0.25 with duration 1 ends 0.25 s after the start
        // time.
        fadeEndTime = fadeStartTime + (duration * (fadeStartValue - fadeEndValue));
    }

    public void ClearFade()
    {
        // Runs a 0.2 s fade to zero from the current value. The object is then deactivated when it
        // ends.
        if ((fadeValue > 0.4f && fadeEndTime < Time.realtimeSinceStartup) || fadeEndValue == 1)
        {
            fadeStartTime = Time.realtimeSinceStartup;
            fadeStartValue = fadeValue;
            fadeEndValue = 0;
            fadeEndTime = fadeStartTime + 0.2f;
        }
    }
	
}
