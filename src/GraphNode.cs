using System.Collections.Generic;
using System.IO;

/// <summary>
/// A node of a Graph: an id unique in its graph and one-way weighted links to other nodes.
/// </summary>
public abstract class GraphNode<T> where T : GraphNode<T>
{
    public int Id;

    private readonly List<T> linkedNodes = new List<T>();
    private readonly List<float> linkLengths = new List<float>();

    /// <summary>
    /// Adds (or re-measures) a one-way link from this node to the given node.
    /// </summary>
    public void Link(T node, float length)
    {
        int index = linkedNodes.IndexOf(node);
        if (index >= 0)
        {
            linkLengths[index] = length;
            return;
        }
        linkedNodes.Add(node);
        linkLengths.Add(length);
    }

    /// <summary>
    /// Removes the link from this node to the given node.
    /// </summary>
    public void Remove(T node)
    {
        int index = linkedNodes.IndexOf(node);
        if (index >= 0)
        {
            linkedNodes.RemoveAt(index);
            linkLengths.RemoveAt(index);
        }
    }

    internal int LinkCount
    {
        get { return linkedNodes.Count; }
    }

    internal T GetLinkedNode(int index)
    {
        return linkedNodes[index];
    }

    internal float GetLinkLength(int index)
    {
        return linkLengths[index];
    }

    /// <summary>
    /// Writes the node's own data (not its id or links) for Graph.ToBinary.
    /// </summary>
    protected internal abstract void WriteData(BinaryWriter writer);

    /// <summary>
    /// Reads what WriteData wrote, for Graph.FromBinary.
    /// </summary>
    protected internal abstract void ReadData(BinaryReader reader);
}
