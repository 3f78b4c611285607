/*
 * Toggles the build-mode graphics of the slots in worldSlots: entering build mode shows the active
 * graphic only on unoccupied slots, and leaving it hides it on all of them.
 */
using UnityEngine;

/// <summary>
/// Wraps up functionality for the game's weapons.
/// </summary>
public class WeaponsManager : MonoBehaviour
{
    public WorldWeaponSlot[] worldSlots;

    public void EnableBuildMode()
    {
        for (int i = 0; i < worldSlots.Length; i++)
        {
            if (!worldSlots[i].IsOccupied)
            {
                worldSlots[i].ShowActiveGraphic();
            }
        }
    }

    public void DisableBuildMode()
    {
        for (int i = 0; i < worldSlots.Length; i++)
        {
            worldSlots[i].HideActiveGraphic();
        }
    }
}
