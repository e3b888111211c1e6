using UnityEngine;

/// <summary>
/// The game's clock. time and deltaTime read the master time source, which follows the engine's frame time.
/// </summary>
public class TimeManager : Manager<TimeManager>
{
    public class TimeSource
    {
        public float DeltaTime
        {
            get { return Time.deltaTime; }
        }
    }

    private readonly TimeSource masterSource = new TimeSource();

    public TimeSource MasterSource
    {
        get { return masterSource; }
    }

    public static float time
    {
        get { return Time.time; }
    }

    public static float deltaTime
    {
        get { return Time.deltaTime; }
    }
}
