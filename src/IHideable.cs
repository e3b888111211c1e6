using UnityEngine;

/// <summary>
/// Represents a handler of objects, that can properly hide them
/// </summary>
public interface IHideable{

    
    /// <summary>
    /// Starts the hiding process of the object
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    T Hide<T>() where T : UIObject;
    /// <summary>
    /// Starts the hiding process of all active objects
    /// </summary>
    /// <typeparam name="T"></typeparam>
    void HideAll<T>()where T:UIObject;

    /// <summary>
    /// Starts the hiding process of an active object
    /// </summary>
    /// <param name="obj"></param>
    void Hide(UIObject obj);


}
