/*
 * Shows the nexus health as a bar fill each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINexusInfoView : MonoBehaviour
{
    public Image OtherBar;
    public Image NexusHealthBar;

    void Update()
    {
        if (GameManager.Inst == null) return;

        // Divides by 100, so a nexus at 100 health fills the bar and one at 25 fills a quarter.
        NexusHealthBar.fillAmount = GameManager.Inst.GetNexus().Health / 100f;
        
    }
}
