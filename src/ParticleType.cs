/// <summary>
/// Names the particle effect kinds: Shop and LuckyShot.
/// </summary>
public enum ParticleType
{
    Shop,
    LuckyShot
}
