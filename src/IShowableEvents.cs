using System;
using UnityEngine;

/// <summary>
/// Represents showable objects that broadcast two kind of events: 
/// when they start the show process and when they end it
/// This interface allows subscribing to these events in an asynchronous programming manner
/// </summary>
public interface IShowableEvents
{

    /// <summary>
    /// ShowStart comes before ShowEnd for the same object; both pass the object being shown.
    /// </summary>
    event Action<UIObject> ShowStart;
    event Action<UIObject> ShowEnd;
}
