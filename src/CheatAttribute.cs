using System;

/// <summary>
/// Marks a method as a debug cheat, listed by its menu path and description.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class CheatAttribute : Attribute
{
    public readonly string Path;
    public readonly string Description;

    public CheatAttribute(string path, string description)
    {
        Path = path;
        Description = description;
    }
}
