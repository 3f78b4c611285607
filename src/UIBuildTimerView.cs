/*
 * Shows the remaining build-phase time each frame, padded to at least two digits.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBuildTimerView : MonoBehaviour
{

    public Text BuildTimeText;

    void Update()
    {
        BuildTimeText.text = GameManager.Inst.buildPhaseTime.ToString("00");
    }
}
