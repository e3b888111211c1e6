using System;
using UnityEngine;

using Object = UnityEngine.Object;

/// <summary>
/// Represents a handler of objects, that can properly show them (interface IHideable does the oposite)
/// </summary>
public interface IShowable
{


    /// <summary>
    /// Starts the showing process of an object.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    T Show<T>() where T : UIObject;

    /// <summary>
    /// Starts the showing process of an inactive object.
    /// </summary>
    /// <param name="obj"></param>
    void Show(UIObject obj);



}
