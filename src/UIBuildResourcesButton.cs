/*
 * A button that shows the player's resource count and, when the player builds resources, plays a
 * particle effect whose tier rises with the current resources.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBuildResourcesButton : MonoBehaviour
{
    // PUBLIC MEMBER VARIABLES
    public ParticleSystem[] TierVFX;

    public Button ClickButton;

    public Text ResourceCountText;

    // PRIVATE MEMBER VARIABLES
    private int VfxIdx = 0;

    // MEMBER METHODS
    // Update is called once per frame
    public void Update()
    {
        ResourceCountText.text = GameManager.Inst.SessionPlayerData.resources.ToString();

        // Lerp clamps t to 0..1, so 3 or more resources pick the last effect; with 3 effects, 1
        // resource gives 0.67 and truncates to 0, and 2 give 1.33, which truncates to 1.
        int vfxIdx = (int)Mathf.Lerp(0, TierVFX.Length - 1, (GameManager.Inst.SessionPlayerData.resources)/3.0f);
        vfxIdx = Mathf.Clamp(vfxIdx, 0, TierVFX.Length - 1);

        VfxIdx = vfxIdx;

    }

    public void BuildResources()
    {
        // Uses the tier from the latest Update; Play(true) also plays the child particle systems.
        TierVFX[VfxIdx].Play(true);
        GameManager.Inst.GivePlayerResources();
    }
}
