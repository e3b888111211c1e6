//IAtmParent.cs

public enum SARelativePosition
{
    /// <summary>
    /// Positions relative to a visible area: hidden above, visible, hidden below, and temp.
    /// </summary>
    upperHidden,
    visible,
	lowerHidden,
	temp
};
