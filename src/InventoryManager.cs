/*
 * Empty component; its Start and Update methods contain no code.
 */
using UnityEngine;

public class InventoryManager : MonoBehaviour 
{
	void Start ()
	{
	}
	
	void Update () 
	{
	}
}
