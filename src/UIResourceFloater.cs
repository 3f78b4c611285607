/*
 * A gauge that floats above a weapon and fills as resources are allocated toward the weapon's
 * cost. Its coroutine starts on enable and runs every frame, idling while no owner is set; the
 * coroutine never ends by itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIResourceFloater : MonoBehaviour
{
    public RectTransform RectTransformComponent;
    public Image GaugeValue;

    public Weapon OwnerWeapon;

    private void OnEnable() {
        StartCoroutine(Tick());
    }

    IEnumerator Tick() {

        while (true) {

            // Do this until the Weapon Authorizes it self to be destroyed.
            if (OwnerWeapon == null) {
                yield return null;
                continue;
            }

            // The float cast avoids integer division; for example, 3 of 4 resources fills three
            // quarters.
            GaugeValue.fillAmount = OwnerWeapon.ResourcesAllocated / (float)(OwnerWeapon.Cfg.ResourceCost);

            float height = GameUIController.Inst.ResourceFloaterHeight;
            
            // Placed ResourceFloaterHeight units above the weapon and projected through the main
            // camera; the centre offset below matches a centre-anchored layout.
            Vector3 screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, OwnerWeapon.transform.position + Vector3.up * height);
            screenPos.y -= Screen.height / 2;
            screenPos.x -= Screen.width / 2;

            RectTransformComponent.anchoredPosition = screenPos;

            yield return null;
        }
    }

}
