/*
 * Each frame casts a ray from the main camera through the mouse onto CURSOR_TARGET_LAYER, which
 * WorldWeaponSlot puts itself on in Start. When the pointed slot changes, the new slot is
 * highlighted and prevWeaponSlot unhighlighted. A left click over a slot opens the weapon select
 * window so a weapon can be bought for that slot.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerCursorController : MonoBehaviour
{
    public static readonly int CURSOR_TARGET_LAYER = 9;
    private WorldWeaponSlot prevWeaponSlot;
    private WorldWeaponSlot curWeaponSlot;

    private void Update()
    {
        GameObject underCursor = GetObjectUnderCursor();
        
        if (underCursor == null) {

            if (prevWeaponSlot != null)
            {
                prevWeaponSlot.UnHighlight();
            }

            prevWeaponSlot = curWeaponSlot;
            curWeaponSlot = null;
            return; }

        WorldWeaponSlot weaponSlot = underCursor.GetComponent<WorldWeaponSlot>();
        if (weaponSlot != null)
        {
            // Switched slots?
            if (weaponSlot != prevWeaponSlot)
            {
                if (prevWeaponSlot != null)
                {
                    prevWeaponSlot.UnHighlight();
                }

                weaponSlot.Highlight();
            }

            prevWeaponSlot = curWeaponSlot;
            curWeaponSlot = weaponSlot;
        }

        if (Input.GetMouseButtonDown(0))
        {
            if (curWeaponSlot != null)
            {
                // A click over a UI element is left to the UI and does not open a purchase.
                if (EventSystem.current.IsPointerOverGameObject()) { return; }
                DoWeaponSlotClick(curWeaponSlot);
            }
        }
    }

	private void DoWeaponSlotClick(WorldWeaponSlot weaponSlot)
	{
        // Purchases are offered only in the build phase and on empty slots; the slot then spawns
        // the bought weapon by its config name.
        if (GameManager.Inst.CurrentWavePhase != WavePhase.BUILD) { return; }
        if (weaponSlot.IsOccupied) { return; }

        System.Action<WeaponCfg> onPurchased = (purchasedWeapon) =>
        {
            weaponSlot.SpawnWeapon(purchasedWeapon.name);
        };

        System.Action onCanceled = () =>
        {

        };

        GameUIController.Inst.OpenWeaponSelectWindow(onPurchased, onCanceled);
	}

	private GameObject GetObjectUnderCursor()
	{
		Camera playerCam = Camera.main;
		Vector3 mousePos = new Vector3 {x = Input.mousePosition.x, y = Input.mousePosition.y, z= 1};

		RaycastHit hit;
		Ray ray = playerCam.ScreenPointToRay(mousePos);
		// The mask 1 << 9 limits hits to the slot layer, within 1000 units of the camera.
		if(Physics.Raycast(ray, out hit, 1000, 1 << CURSOR_TARGET_LAYER))
		{
			return hit.transform.gameObject;
		}
		return null;
	}
}
