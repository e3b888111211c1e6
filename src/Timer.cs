/// <summary>
/// Counts time given to Update while it plays, and tells when its duration has passed.
/// </summary>
public class Timer
{
    private readonly float duration;
    private float elapsed;
    private bool playing;

    public Timer(float duration)
    {
        this.duration = duration;
    }

    public bool IsTimeUp
    {
        get { return elapsed >= duration; }
    }

    /// <summary>
    /// Back to zero elapsed time, stopped.
    /// </summary>
    public void Reset()
    {
        elapsed = 0f;
        playing = false;
    }

    public void Play()
    {
        playing = true;
    }

    public void Update(float deltaTime)
    {
        if (playing)
        {
            elapsed += deltaTime;
        }
    }
}
