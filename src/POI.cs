using System.IO;
using UnityEngine;

/// <summary>
/// A point of interest of a hole's AI graph: a position on the course, linked to the points
/// a ball can roll to.
/// </summary>
public class POI : GraphNode<POI>
{
    public enum NodeType
    {
        Point,
        Goal,
    }

    public Vector3 Position;
    public NodeType Type;

    /// <summary>
    /// The length of the shortest path from this point to the goal (set by AIGraph).
    /// </summary>
    public float DistanceFromGoal;

    protected internal override void WriteData(BinaryWriter writer)
    {
        writer.Write(Position.x);
        writer.Write(Position.y);
        writer.Write(Position.z);
        writer.Write((int)Type);
    }

    protected internal override void ReadData(BinaryReader reader)
    {
        Position = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        Type = (NodeType)reader.ReadInt32();
    }
}
