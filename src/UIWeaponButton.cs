/*
 * One entry in the weapon list: it holds the weapon's index in the selector's sorted config array,
 * its icon and label, and the Button cached on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWeaponButton : MonoBehaviour
{
    public int weaponIdx;
    public Image BtnImg;
    public Text BtnText;
    private Button Btn;

    private void Awake()
    {
        Btn = GetComponent<Button>();
    }

    public Button GetButton() {
        return Btn;
    }
}
