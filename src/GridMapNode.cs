/*
 * Marker component whose two flags let GridMap pick start and end.
 */
using UnityEngine;

public class GridMapNode : MonoBehaviour
{
    public bool IsStartNode;
    public bool IsEndNode;
}
