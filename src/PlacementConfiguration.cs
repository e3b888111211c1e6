/*
 * Base for placement settings: subclasses set the enabled flag, and callers only read it.
 */
using UnityEngine;

public class PlacementConfiguration
{
    protected bool isEnabled;
    public bool IsEnabled
    {
        get { return isEnabled; }
    }
}
