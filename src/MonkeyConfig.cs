/// <summary>
/// Monkey configuration.
/// </summary>
public class MonkeyConfig
{
    /// <summary>
    /// The four first-shot reaction bounds and ReactionTimeMultiplierSuddenDeath start at 1. The
    /// other floats start at 0 and the calibration arrays at null until assigned.
    /// </summary>
    public float MinReactionTimeForFirstShotInRush = 1f;
    public float MaxReactionTimeForFirstShotInRush = 1f;
    public float MinReactionTimeForFirstShotInClassic = 1f;
    public float MaxReactionTimeForFirstShotInClassic = 1f;
    public float MinReactionTimeInClassic;
    public float MaxReactionTimeInClassic;
    public float MinReactionTimeInRush;
    public float MaxReactionTimeInRush;
    public float MaxTimeForNextStep;

    public MonkeyBrain.Calibration[] CalibrationsClassic;
    public MonkeyBrain.Calibration[] CalibrationsRush;

    public float ReactionTimeMultiplierSuddenDeath = 1f;
}
