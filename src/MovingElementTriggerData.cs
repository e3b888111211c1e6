using System;

[Serializable]
public class MovingElementTriggerData
{
    public int TriggerId;
    public MonkeyMovingObstacleData[] MovingObstacleDataArray;
}
