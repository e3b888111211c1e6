using System;

/// <summary>
/// Which customizable objects an item is for (a flags set): the ball, the club bag, the hole flag.
/// </summary>
[Flags]
public enum CharacterFilterFlag
{
    None = 0,
    Ball = 1,
    Club = 2,
    Flag = 4
}
