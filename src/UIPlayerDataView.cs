/*
 * Shows the session player's gold and resources as text each frame; the gold value goes into the
 * text field named for gems.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerDataView : MonoBehaviour
{
    public Text PlayerGemsText;
    public Text PlayerResourcesText;

    private void Update()
    {
        var data = GameManager.Inst.SessionPlayerData;
        PlayerGemsText.text = data.gold.ToString();
        PlayerResourcesText.text = data.resources.ToString();
    }
}
