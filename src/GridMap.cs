/*
 * Holds the map's path nodes and the play-area polygon. On Awake it collects the GridMapNode
 * components under its first child and picks the start and end nodes by their flags. It also
 * answers point-in-polygon queries, which CameraController uses to keep panning inside PlayArea.
 */
using UnityEngine;

public class GridMap : MonoBehaviour
{
    public static GridMap Inst
    {
        get
        {
            if (inst == null)
            {
                Debug.LogError("No instance of GridMap exists!");
                return null;
            }

            return inst;
        }
    }

    private static GridMap inst;
    private GameObject GridRoot;
    private GridMapNode[] Nodes;
    public Vector3[] PlayArea;
    public GridMapNode StartNode { get; private set; }
    public GridMapNode EndNode { get; private set; }
    
    void Awake()
    {
        inst = this;

        // The first child is the grid root. Its GridMapNode descendants, in hierarchy order, form
        // the array that GetNodeAtIndex indexes.
        GridRoot = transform.GetChild(0).gameObject;
        if (GridRoot != null)
        {
            GridMapNode[] nodes = GridRoot.GetComponentsInChildren<GridMapNode>();
            if (nodes == null || nodes.Length == 0)
            {
                Debug.LogError("No nodes in root!");
                return;
            }

            Nodes = nodes;
            // If several nodes carry a flag, the first one in hierarchy order is used.
            StartNode = GetStartNode();
            EndNode = GetEndNode();

            if (!StartNode || !EndNode) Debug.LogError("Failed to find start/end node(s)!");
        }
        else Debug.LogError("No Grid Root!");
    }

    private GridMapNode GetStartNode()
    {
        for (int i = 0; i < Nodes.Length; i++)
        {
            if (Nodes[i].IsStartNode) return Nodes[i];
        }

        return null;
    }

    private GridMapNode GetEndNode()
    {
        for (int i = 0; i < Nodes.Length; i++)
        {
            if (Nodes[i].IsEndNode) return Nodes[i];
        }

        return null;
    }

    public GridMapNode GetNodeAtIndex(int idx)
    {
        if (idx < 0 || idx >= Nodes.Length) return null;
        return Nodes[idx];
    }

    /// <summary>
    /// The second argument is treated as the z coordinate.
    /// </summary>
    public bool PlayAreaContains(float x, float y)
    {
        return PlayAreaContains(new Vector3(x, 0, y));
    }
    
    /// <summary>
    /// Even-odd ray test on the x-z plane, ignoring y. Each polygon edge that crosses the line z =
    /// p.z to the right of the point flips the result. Example: for the square with corners (0,0)
    /// and (10,10), the point (5,5) crosses only the edge at x = 10, so it is inside.
    /// </summary>
    public bool PlayAreaContains(Vector3 p)
    {
        int j = this.PlayArea.Length - 1;
        bool inside = false;
        for (int i = 0; i < this.PlayArea.Length; j = i++)
        {
            // The half-open z test counts a shared vertex only once and skips horizontal edges,
            // which also avoids dividing by zero below.
            if (((this.PlayArea[i].z <= p.z) && (p.z < this.PlayArea[j].z)) ||
                ((this.PlayArea[j].z <= p.z) && (p.z < this.PlayArea[i].z)))
            {
                if (p.x < (this.PlayArea[j].x - this.PlayArea[i].x) *
                (p.z - this.PlayArea[i].z) / (this.PlayArea[j].z - this.PlayArea[i].z) + this.PlayArea[i].x)
                {
                    inside = !inside;
                }
            }
        }
        return inside;
    }
}
