/*
 * Shows the current wave number and how many monsters remain, refreshed each frame once
 * GameManager exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWaveInfoView : MonoBehaviour
{

    public Text WaveCountText;
    public Text MonstersRemainingText;

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Inst == null) return;

        WaveCountText.text = "Wave " + (GameManager.Inst.CurrentWave).ToString();
        MonstersRemainingText.text = GameManager.Inst.MonstersRemaining.ToString();
    }
}
