// Stand-in for the third-party Beautify image effect: a camera component that keeps its
// depth-of-field settings and draws nothing.
using UnityEngine;

namespace BeautifyEffect
{
    public class Beautify : MonoBehaviour
    {
        public bool depthOfFieldAutofocus { get; set; } = true;
        public Transform depthOfFieldTargetFocus { get; set; }
    }
}
