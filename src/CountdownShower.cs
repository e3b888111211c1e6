using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a remaining time counting down, and raises OnTimeEnd once when it reaches zero.
/// </summary>
public class CountdownShower : MonoBehaviour
{
    [SerializeField]
    private Text tfTime;
    [SerializeField]
    private string format = "0";

    public event Action OnTimeEnd;

    private float remainingTime = -1f;

    public void SetRemainigTime(float seconds)
    {
        remainingTime = seconds;
        Show();
    }

    void Update()
    {
        if (remainingTime < 0f)
        {
            return;
        }
        remainingTime -= Time.deltaTime;
        if (remainingTime <= 0f)
        {
            remainingTime = -1f;
            if (OnTimeEnd != null)
            {
                OnTimeEnd();
            }
            return;
        }
        Show();
    }

    void Show()
    {
        if (tfTime != null)
        {
            tfTime.text = UIUtils.SecondsToTimeString(Mathf.Max(remainingTime, 0f), format);
        }
    }
}
