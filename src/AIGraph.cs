using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity cannot store Graph directly, so it round-trips through m_hSaveData on every serialize and
/// deserialize.
/// </summary>
public class AIGraph : MonoBehaviour, IEnumerable<POI>, ISerializationCallbackReceiver
{
	// Fields
	public Graph<POI> Graph;
	public POI Goal;

	[SerializeField, HideInInspector]
	private byte[] m_hSaveData;

	/// <summary>
	/// Copy Constructor.
	/// </summary>
	/// <param name="script"></param>
	public AIGraph(AIGraph script)
	{
		this.Graph = new Graph<POI>(script.Graph.Nodes);
	}

	/// <summary>
	/// Initializes the graph.
	/// </summary>
	private void Awake()
	{
		var hNodes = this.Graph.Nodes;

        // Flattens every node to y = 0, so all later distances are measured on the ground plane.
        hNodes.ForEach(x => x.Position = new Vector3(x.Position.x, 0, x.Position.z));

		// Only the first Goal node is used; having none throws.
		Goal = hNodes.Find(x => x.Type == POI.NodeType.Goal);
		if (Goal == null)
			throw new UnityException("Set one node as 'Goal'");
		
		for (int i = 0; i < hNodes.Count; ++i)
		{
			var current = hNodes[i];
			// DistanceFromGoal is the summed segment length along the Dijkstra path. For example,
			// (0,0,0)→(3,0,4)→(3,0,10) gives 5 + 6 = 11. A path of fewer than two nodes leaves 0.
			var path = this.Graph.Dijkstra(current, Goal);
			float dist = 0;
			for(int j = 0; j < path.Count - 1; ++j)
			{
				dist += Vector3.Distance(path[j].Position, path[j + 1].Position);
			}
			current.DistanceFromGoal = dist;
		}
	}

	/// <summary>
	/// Gets the nearest node to the current object.
	/// </summary>
	/// <returns>The closest node to the given world position.</returns>
	/// <param name="worldPos">World position.</param>
	public POI GetNearestNode(Vector3 worldPos)
	{
		// Sorts Graph.Nodes in place, so indexes seen through this[] change after each call. An
		// empty graph throws at Nodes[0].
		this.Graph.Nodes.Sort(
			(x1, x2) => Vector3.Distance(x1.Position, worldPos).CompareTo(Vector3.Distance(x2.Position, worldPos))
		);
		return this.Graph.Nodes[0];
	}

	/// <summary>
	/// Adds a node.
	/// </summary>
	/// <param name="hNode">The new node to add with 'Id.</param>
	public void Add(POI hNode)
	{
		this.Graph.Add(hNode);
	}

	/// <summary>
	/// Remove the node from the graph.
	/// </summary>
	/// <param name="iId">The ID of the node to remove.</param>
	public void Remove(int iId)
	{
		this.Graph.Remove(iId);
	}

	/// <summary>
	/// Adds a one way link, from the 1st to the 2nd node, with
	/// the length obtained from the Vector / Vector distance.
	/// </summary>
	/// <param name="hA">The originating node.</param>
	/// <param name="hB">The node that receives the link.</param>
	public void LinkOneWay(POI hA, POI hB)
	{
		// The length is fixed when the link is made; moving nodes later does not update it.
		float fLength = Vector3.Distance(hA.Position, hB.Position);
		hA.Link(hB, fLength);
	}

	/// <summary>
	/// Adds a two way link, from the 1st to the 2nd, and vice versa with
	/// the length obtained from the Vector / Vector distance.
	/// </summary>
	/// <param name="hA">The first node.</param>
	/// <param name="hB">The second node.</param>
	public void LinkTwoWay(POI hA, POI hB)
	{
		float fLength = Vector3.Distance(hA.Position, hB.Position);
		hA.Link(hB, fLength);
		hB.Link(hA, fLength);
	}

	/// <summary>
	/// Gets the Node at the given index.
	/// </summary>
	/// <param name="iIndex">The list index.</param>
	/// <returns>The node from the given index.</returns>
	public POI this[int iIndex]
	{
		// Indexes at or past Count return null instead of throwing.
		get { return this.Graph.Nodes.Count > iIndex ? this.Graph[iIndex] : null; }
	}

	/// <summary>
	/// Gets an enumerator for the graph.
    /// </summary>
    public IEnumerator<POI> GetEnumerator()
	{
		return this.Graph.GetEnumerator();
	}

	/// <summary>
	/// Gets an IEnumerator for the graph.
	/// </summary>
	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.Graph.GetEnumerator();
	}

	/// <summary>
	/// Gets the graph data saved in the bytes.
	/// </summary>
	/// <returns></returns>
	public byte[] GetSaveData()
	{
		return m_hSaveData;
	}

	/// <summary>
	/// This method serializes graph data to a byte array.
	/// </summary>
	public void OnBeforeSerialize()
	{
		// Called by Unity whenever the component is serialized, which includes editor saves.
		m_hSaveData = Graph<POI>.ToBinary(this.Graph);
	}

	/// <summary>
	/// This method de-serializes graph data from a byte array.
	/// </summary>
	public void OnAfterDeserialize()
	{
		// Replaces the graph object; Goal is only set again by Awake.
		this.Graph = Graph<POI>.FromBinary(m_hSaveData);
	}

	/// <summary>
	/// True only when there is no Graph object; a graph with zero nodes is not empty.
	/// </summary>
	public bool IsEmpty { get { return this.Graph == null; } }

    public void Initialize()
    {
        this.Graph = new Graph<POI>();
    }

    /// <summary>
    /// Remove the link between a segment (graph link) in both directions (direct/backwards)
    /// </summary>
    /// <param name="firstNode">First node.</param>
    /// <param name="secondNode">Second node.</param>
    public void Unlink(POI firstNode, POI secondNode)
    {
        // Both directions are removed, which mirrors LinkTwoWay.
        firstNode.Remove(secondNode);
        secondNode.Remove(firstNode);
    }
}
