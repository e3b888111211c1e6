using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A directed graph with weighted links, shortest paths and a binary form.
/// </summary>
public class Graph<T> : IEnumerable<T> where T : GraphNode<T>, new()
{
    public List<T> Nodes { get; private set; }

    public Graph()
    {
        Nodes = new List<T>();
    }

    public Graph(List<T> nodes)
    {
        Nodes = new List<T>(nodes);
    }

    public T this[int index]
    {
        get { return Nodes[index]; }
    }

    /// <summary>
    /// Adds a node and gives it an id that no other node of the graph has.
    /// </summary>
    public void Add(T node)
    {
        int nextId = 0;
        for (int i = 0; i < Nodes.Count; i++)
        {
            if (Nodes[i].Id >= nextId)
            {
                nextId = Nodes[i].Id + 1;
            }
        }
        node.Id = nextId;
        Nodes.Add(node);
    }

    /// <summary>
    /// Removes the node with the given id and every link to it.
    /// </summary>
    public void Remove(int id)
    {
        T node = Nodes.Find(x => x.Id == id);
        if (node == null)
        {
            return;
        }
        Nodes.Remove(node);
        for (int i = 0; i < Nodes.Count; i++)
        {
            Nodes[i].Remove(node);
        }
    }

    /// <summary>
    /// The shortest path from start to goal along the links, both included; empty when the goal
    /// cannot be reached.
    /// </summary>
    public List<T> Dijkstra(T start, T goal)
    {
        List<T> path = new List<T>();
        if (start == null || goal == null)
        {
            return path;
        }

        Dictionary<T, float> distances = new Dictionary<T, float>();
        Dictionary<T, T> previous = new Dictionary<T, T>();
        HashSet<T> done = new HashSet<T>();
        PriorityQueue<T, float> queue = new PriorityQueue<T, float>();

        distances[start] = 0f;
        queue.Enqueue(start, 0f);
        while (queue.Count > 0)
        {
            T current = queue.Dequeue();
            if (!done.Add(current))
            {
                continue;
            }
            if (current == goal)
            {
                break;
            }

            float currentDistance = distances[current];
            for (int i = 0; i < current.LinkCount; i++)
            {
                T next = current.GetLinkedNode(i);
                float distance = currentDistance + current.GetLinkLength(i);
                float known;
                if (!done.Contains(next) && (!distances.TryGetValue(next, out known) || distance < known))
                {
                    distances[next] = distance;
                    previous[next] = current;
                    queue.Enqueue(next, distance);
                }
            }
        }

        if (!done.Contains(goal))
        {
            return path;
        }

        T step = goal;
        path.Add(step);
        while (step != start)
        {
            step = previous[step];
            path.Add(step);
        }
        path.Reverse();
        return path;
    }

    /// <summary>
    /// Computes the shortest path from start to goal and hands it to onPathFound.
    /// </summary>
    public void Dijkstra(T start, T goal, Action<List<T>> onPathFound)
    {
        List<T> path = Dijkstra(start, goal);
        if (onPathFound != null)
        {
            onPathFound(path);
        }
    }

    public IEnumerator<T> GetEnumerator()
    {
        return Nodes.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Writes the nodes (id and data) and the links between them. A null graph gives null.
    /// </summary>
    public static byte[] ToBinary(Graph<T> graph)
    {
        if (graph == null)
        {
            return null;
        }

        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                List<T> nodes = graph.Nodes;
                writer.Write(nodes.Count);
                for (int i = 0; i < nodes.Count; i++)
                {
                    writer.Write(nodes[i].Id);
                    nodes[i].WriteData(writer);
                }

                for (int i = 0; i < nodes.Count; i++)
                {
                    T node = nodes[i];
                    int linkCount = 0;
                    for (int j = 0; j < node.LinkCount; j++)
                    {
                        if (nodes.Contains(node.GetLinkedNode(j)))
                        {
                            linkCount++;
                        }
                    }
                    writer.Write(linkCount);
                    for (int j = 0; j < node.LinkCount; j++)
                    {
                        if (nodes.Contains(node.GetLinkedNode(j)))
                        {
                            writer.Write(node.GetLinkedNode(j).Id);
                            writer.Write(node.GetLinkLength(j));
                        }
                    }
                }
            }
            return stream.ToArray();
        }
    }

    /// <summary>
    /// Reads what ToBinary wrote. No data gives null.
    /// </summary>
    public static Graph<T> FromBinary(byte[] data)
    {
        if (data == null || data.Length == 0)
        {
            return null;
        }

        Graph<T> graph = new Graph<T>();
        using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
        {
            int count = reader.ReadInt32();
            Dictionary<int, T> byId = new Dictionary<int, T>();
            for (int i = 0; i < count; i++)
            {
                T node = new T();
                node.Id = reader.ReadInt32();
                node.ReadData(reader);
                graph.Nodes.Add(node);
                byId[node.Id] = node;
            }

            for (int i = 0; i < count; i++)
            {
                T node = graph.Nodes[i];
                int linkCount = reader.ReadInt32();
                for (int j = 0; j < linkCount; j++)
                {
                    int targetId = reader.ReadInt32();
                    float length = reader.ReadSingle();
                    node.Link(byId[targetId], length);
                }
            }
        }
        return graph;
    }
}
