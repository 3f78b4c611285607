/*
 * The post-wave summary window. Each time it is enabled, it plays its animation and counts the
 * killed monsters and earned gold up toward the wave's totals while the game stays in POSTWAVE.
 * The targets are read once at the start, and disabling the window stops the counting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPostWaveController : MonoBehaviour
{
    int NumMonstersDestroyed = 0;
    int GoldRecieved = 0;

    public Animation AnimComponent;

    public Text MonstersDestroyedText;

    public Text GoldRecivedText;

    public Text TimeRemainingText;

    public Text WaveNumberText;

    void OnEnable() {
        StartCoroutine(UpdateTexts());
    }

    void OnDisable() {
        // Stopping the coroutine here lets the next OnEnable restart the count from zero, so two
        // coroutines never write the texts at once.
        StopAllCoroutines();
    }

    IEnumerator UpdateTexts() {
        AnimComponent.Play();

        NumMonstersDestroyed = 0;
        GoldRecieved = 0;

        WaveNumberText.text = "Wave " + (GameManager.Inst.CurrentWave).ToString();

        int targetMonsters = GameManager.Inst.MonstersKilledThisWave;
        int targetGold = GameManager.Inst.GoldRecievedThisWave;

        float t = 0;

        // The loop ends when the phase changes, and the texts keep their last values.
        while (GameManager.Inst.CurrentWavePhase == WavePhase.POSTWAVE) {
            t += Time.deltaTime;

            // After a one-second pause the counters step once per frame, so counting speed depends
            // on the frame rate.
            if (t > 1.0f) {
                if(NumMonstersDestroyed < targetMonsters) {
                    NumMonstersDestroyed++;
                }

                if (GoldRecieved < targetGold) {
                    // Gold rises by 5 while more than 5 remain, then by 1; with a target of 12 it
                    // shows 5, 10, 11, 12.
                    if (targetGold - GoldRecieved > 5) {
                        GoldRecieved += 5;
                    } else {
                        GoldRecieved++;
                    }
                }
            }

            MonstersDestroyedText.text = NumMonstersDestroyed.ToString();
            GoldRecivedText.text = GoldRecieved.ToString();
            TimeRemainingText.text = "CONTINUE IN..." + GameManager.Inst.TimeRemainingForNextWave.ToString("00");
            yield return null;
        }
        yield return null;
    }
}
