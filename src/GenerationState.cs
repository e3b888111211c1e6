// How far a scroller has got with building its sections.
public enum GenerationState
{
    None,
    CreatingStart,
    Creating,
    Initializing,
    Idle
}
