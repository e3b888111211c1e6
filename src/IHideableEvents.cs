using System;
using UnityEngine;

/// <summary>
/// Represents hideable objects that broadcast two kind of events: 
/// when they start the hide process and when they end it
/// This interface allows subscribing to these events in an asynchronous programming manner
/// </summary>
public interface IHideableEvents
{

    /// <summary>
    /// HideStart comes before HideEnd for the same object; both pass the object being hidden.
    /// </summary>
    event Action<UIObject> HideStart;
    event Action<UIObject> HideEnd;

}
