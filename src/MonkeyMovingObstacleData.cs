using System;

/// <summary>
/// This is a general class to Save/Restore the states of the obstacles (in MonkeyRecords)
/// </summary>
[Serializable]
public class MonkeyMovingObstacleData
{
    public int Id = -1;
    public float AnimationCursor;
    public bool Direction;


    /// <summary>
    /// Declared explicitly because adding the copy constructor removes the implicit parameterless
    /// one.
    /// </summary>
    public MonkeyMovingObstacleData()
    { }

    /// <summary>
    /// Copies field by field, so any new field must be added here too. Throws if data is null.
    /// </summary>
    public MonkeyMovingObstacleData(MonkeyMovingObstacleData data)
    {
        Id = data.Id;
        AnimationCursor = data.AnimationCursor;
        Direction = data.Direction;
    }
}
