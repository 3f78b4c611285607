/*
 * A health bar that follows one monster on screen and shows its tier and remaining health until
 * the monster dies or is destroyed, then destroys itself. SetOwner must be called to bind the
 * monster and start the per-frame coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMonsterHealthGauge : MonoBehaviour
{
    public Text TierText;
    public Image GaugeValue;
    public RectTransform RectTransformComponent;

    [HideInInspector]
    public Monster Owner;

    public void SetOwner(Monster owner) {
        Owner = owner;
        // Tier is shown one-based, so Tier 0 displays as 1.
        TierText.text = (Owner.Cfg.Tier + 1).ToString();
        StartCoroutine(Tick());
    }

    IEnumerator Tick() {

        // A destroyed Unity object compares equal to null, so the loop also ends when the monster
        // object is destroyed.
        while (Owner != null) {
            if (Owner.IsDead)
                break;

            // The float cast avoids integer division; for example, 30 of 120 health fills a
            // quarter of the bar.
            GaugeValue.fillAmount = Owner.Health / (float)(Owner.Cfg.MaxHealth);

            float height = GameUIController.Inst.MonsterHealthBarHeight;

            // The bar sits MonsterHealthBarHeight units above the monster and is projected through
            // the main camera.
            Vector3 screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, Owner.AbsolutePositionTransform.position + Vector3.up * height);
            screenPos.y -= Screen.height / 2;
            screenPos.x -= Screen.width / 2;

            RectTransformComponent.anchoredPosition = screenPos;

            yield return null;
        }

        Destroy(gameObject);

        yield return null;
    }
}
