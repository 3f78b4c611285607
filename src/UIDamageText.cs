/*
 * A floating damage number that follows a fixed world point on screen for five seconds of scaled
 * time, then destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIDamageText : MonoBehaviour
{
    public Text DamageText;
    public RectTransform RectTransform;

    public void Init(Transform parent, Vector3 worldPos, Camera cam) {
        StartCoroutine(DoLifeTime(parent, worldPos, cam));
    }

    IEnumerator DoLifeTime(Transform parent, Vector3 worldPos, Camera cam) {
        float t = 0;
        // With worldPositionStays false, the prefab keeps its local layout under the UI parent.
        transform.SetParent(parent, false);

        var animComponent = GetComponentInChildren<Animation>();

        if (animComponent != null) {
            animComponent.Play();
        }

        while (t < 5.0f) {
            Vector3 screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, worldPos);
            // Moves the origin from the bottom-left corner to the screen centre; on 1920x1080 the
            // point (960,540) becomes (0,0), and integer division drops the half pixel on odd
            // sizes.
            screenPos.y -= Screen.height / 2;
            screenPos.x -= Screen.width / 2;

            RectTransform.anchoredPosition = screenPos;

            t += Time.deltaTime;

            yield return null;
        }

        Destroy(gameObject);

        yield return null;
    }
}
