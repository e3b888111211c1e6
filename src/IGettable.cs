using UnityEngine;

/// <summary>
/// Represents an system that must provide access to objects
/// </summary>
public interface IGettable{ 


    /// <summary>
    /// Type-keyed lookup: the type argument alone selects the UIObject returned.
    /// </summary>
    K Get<K>()where K:UIObject;
}
