using System.Collections.Generic;

/// <summary>
/// Represents a system that can show, hide, get and identify the UIObjects it handles
/// </summary>
public interface ISystem : IHideable, IShowable, IGettable, ITypeHandler
{
    /// <summary>
    /// Returns instance descriptions as strings, for debugging output.
    /// </summary>
    string[] GetAllInstancesForDebug();
    List<UIObject> GetAllActiveObjects();
}
