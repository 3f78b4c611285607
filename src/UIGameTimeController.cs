/*
 * A component whose Start and Update are both empty, so it does nothing each frame.
 */
using UnityEngine;

public class UIGameTimeController : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
