// PulseEffectEasingTypes.cs
/// <summary>
/// Pulse effect easing types.
/// </summary>
public enum PulseEffectEasingTypes
{
    /// <summary>
    /// Explicit values 0 to 5; Custom is 0, so it is the enum's default value.
    /// </summary>
    Custom = 0,
    Linear = 1,
    Quad = 2,
    Cubic = 3,
    Quartic = 4,
    Quintic = 5
}
