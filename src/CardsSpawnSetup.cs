/// <summary>
/// How many cards a chest deals; the value is the card count and the name is the child of
/// CardsPositions that holds their places.
/// </summary>
public enum CardsSpawnSetup
{
    Invalid = -1,
    _0Card = 0,
    _2Card = 2,
    _3Card = 3,
    _4Card = 4
}
