/// <summary>
/// Represents how a shot travels throug the air ON TOP of the gforce
/// </summary>
public enum ShotTrajectoryType
{
    /// <summary>
    /// A linear trajectory, in a single direction (the same that the player shoots)
    /// </summary>
    Simple,
    /// <summary>
    /// A Parabolic trajectory on top of the gforce
    /// </summary>
    Parabolic
}
