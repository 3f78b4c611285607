/*
 * Empty component; its Start and Update hooks do nothing.
 */
using UnityEngine;

public class GameBoot : MonoBehaviour
{
	void Start()
	{
	}
	
	void Update()
	{
	
	}
}
