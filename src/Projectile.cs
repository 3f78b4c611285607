/*
 * Moves a spawned shot along its forward direction at a fixed speed and detonates it on first
 * trigger contact or when its lifetime runs out. FireTo caches the Rigidbody and starts
 * FireRoutine, which reapplies the velocity every frame. Detonate unparents the explosion and
 * graphic objects and frees them on their own timers, stops the routine and destroys the shot
 * after 0.1 s.
 */
using System.Collections;
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public GameObject ProjectileGraphic;
    public GameObject DetonateObject;

    private Vector3 Velocity;
    private Rigidbody RigidBodyComponent;

    private int Damage;
    private bool HasDetonated;
    private float Lifetime;

    public void FireTo(Transform target, Vector3 startVelocity, float speed, float lifetime, int damage)
    {
        // Cache
        RigidBodyComponent = GetComponentInChildren<Rigidbody>();

        // Dir
        Velocity = transform.forward * speed;

        // Init lifetime so we know when to destruct
        Lifetime = lifetime;
        Damage = damage;

        HasDetonated = false;

        // Run the fire routine
        StartCoroutine(FireRoutine(target));
    }

    public void Detonate()
    {
        if (DetonateObject != null)
        {
            DetonateObject.SetActive(true);
            DetonateObject.transform.SetParent(null);
            // Unparenting first keeps the explosion alive for its 3.5 s after the shot itself is
            // destroyed.
            Destroy(DetonateObject, 3.5f);
        }

        if (ProjectileGraphic != null)
        {
            ProjectileGraphic.transform.SetParent(null);
            Destroy(ProjectileGraphic, 3.0f);
        }

        // Execute destruction code
        HasDetonated = true;

        StopAllCoroutines();

        Destroy(gameObject, 0.1f);
    }

    // Collisions
    void OnTriggerEnter(Collider col)
    {
        // Only the first contact counts; the shot lingers 0.1 s after it detonates.
        if (HasDetonated) return;
        // Colliders on layer 11 are passed through without detonating.
        if (col.gameObject.layer == 11)
        {
            return;
        }

        //either blow up monster or detonate on terrain
        if (col.gameObject.layer == 10)
        {
            // Only layer 10 contacts deal Damage, to a Monster on the hit object or its children;
            // any other contact just detonates.
            Monster hitMonster = col.gameObject.GetComponentInChildren<Monster>();
            if (hitMonster != null)
            {
                hitMonster.Hit(Damage);
            }
        }

        Detonate();
    }

    IEnumerator FireRoutine(Transform target)
    {
        float t = 0;
        while (!HasDetonated)
        {
            // Expired
            if (t >= Lifetime)
            {
                // Execute destruction code
                Detonate();
                break;
            }
            t += Time.deltaTime;
            RigidBodyComponent.velocity = Velocity;

            yield return null;
        }

        yield return null;
    }
}
