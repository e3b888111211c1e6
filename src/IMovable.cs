using UnityEngine;

/// <summary>
/// Represents an action.
/// Classes that implement this interface can store and execute a series of timed events
/// </summary>
public interface IMovable
{
    /// <summary>
    /// Initializes this instance.
    /// All data must be loaded
    /// </summary>
    void Initialize();
    /// <summary>
    /// Subscribes to the appropiate events
    /// </summary>
    void Subscribe();
    /// <summary>
    /// Unsubscribes to the appropiate events
    /// </summary>
    void UnSubscribe();
    /// <summary>
    /// Moves this instance according to the specified time (only while playing)
    /// </summary>
    /// <param name="time">The time in seconds</param>
    void Move(float time);
    /// <summary>
    /// Starts the action
    /// </summary>
    void Play();
    /// <summary>
    /// Pauses the action
    /// </summary>
    void Pause();
}
