/*
 * A projectile that reacts to its first collision and then hides itself rather than being
 * destroyed. On a Health target it deals random damage, reports YouHit to the shooter and plays
 * one of three hit clips. On anything else it reports YouMiss, spawns the world hit effect and
 * minions, and plays one of two miss clips. Clip sets are chosen by uppercut, and the shooter
 * comes from getDad.
 */
using System;
using UnityEngine;

public class BallisticProjectile : MonoBehaviour
{
    public GameObject worldHitEffect;
    public GameObject _minion;
    public float damageMin = 5f;
    public float damageMax = 10f;
    public int numMinions = 1;
    public bool uppercut = true;
    public bool ally = true;
    private GameObject whoShot;
    private TrailRenderer tail;
    private ParticleSystem particle;
    public AudioClip lMiss1;
    public AudioClip lMiss2;
    public AudioClip hMiss1;
    public AudioClip hMiss2;
    public AudioClip lHit1;
    public AudioClip lHit2;
    public AudioClip lHit3;
    public AudioClip hHit1;
    public AudioClip hHit2;
    public AudioClip hHit3;

    private void Start()
    {
        // The object needs a TrailRenderer, because both collision branches disable tail directly;
        // the child particle system is optional.
        tail = GetComponent<TrailRenderer>();
        particle = GetComponentInChildren<ParticleSystem>();
    }

    private void Update()
    {
    }

    private void FixedUpdate()
    {
    }

    private void OnCollisionEnter(Collision collision)
    {
        audio.Pause();
        Health health = collision.transform.GetComponent<Health>();
        if (health)
        {
            // The float overload of Random.Range includes both ends, so with the defaults damage
            // lies anywhere from 5 to 10.
            float damageToPass = UnityEngine.Random.Range(this.damageMin, this.damageMax);
            health.Damage(damageToPass, uppercut, ally, false, false, false);
            if (whoShot)
            {
                // DontRequireReceiver keeps a shooter without a YouHit method from raising an
                // error.
                whoShot.gameObject.SendMessage("YouHit", SendMessageOptions.DontRequireReceiver);
            }

            // The int Range excludes its max, so randomTrack is 0, 1 or 2, picking one of three clips
            // per attack type.
            int randomTrack = UnityEngine.Random.Range(0, 3);
            if (!uppercut && randomTrack == 0)
            {
                audio.PlayOneShot(lHit1);
            }
            if (!uppercut && randomTrack == 1)
            {
                audio.PlayOneShot(lHit2);
            }
            if (!uppercut && randomTrack == 2)
            {
                audio.PlayOneShot(lHit3);
            }
            if (uppercut && randomTrack == 0)
            {
                audio.PlayOneShot(hHit1);
            }
            if (uppercut && randomTrack == 1)
            {
                audio.PlayOneShot(hHit2);
            }
            if (uppercut && randomTrack == 2)
            {
                audio.PlayOneShot(hHit3);
            }

            // Disabling the collider stops further collisions, while the object itself stays alive
            // so its AudioSource can keep playing the clip.
            collider.enabled = false;
            renderer.enabled = false;
            tail.enabled = false;
            if (particle)
            {
                particle.enableEmission = false;
            }
            // Returning here keeps the miss branch below from also running on a hit.
            return;
        }

        if (whoShot)
        {
            whoShot.gameObject.SendMessage("YouMiss", SendMessageOptions.DontRequireReceiver);
        }
        if (worldHitEffect)
        {
            Instantiate(this.worldHitEffect, transform.position, Quaternion.identity);
        }
        if (_minion)
        {
            for (int i = 0; i < numMinions; i++)
            {
                // Each minion lands within 1 unit of the impact on x and z, at the projectile's
                // height.
                Instantiate(this._minion, transform.position + new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(-1f, 1f)), Quaternion.identity);
            }
        }
        // The int overload excludes its max, so this gives 0 or 1, one value per miss clip.
        int randomTrackB = UnityEngine.Random.Range(0, 2);
        if (!uppercut && randomTrackB == 0)
        {
            audio.PlayOneShot(lMiss1);
        }
        if (!uppercut && randomTrackB == 1)
        {
            audio.PlayOneShot(lMiss2);
        }
        if (uppercut && randomTrackB == 0)
        {
            audio.PlayOneShot(hMiss1);
        }
        if (uppercut && randomTrackB == 1)
        {
            audio.PlayOneShot(hMiss2);
        }

        collider.enabled = false;
        renderer.enabled = false;
        tail.enabled = false;
        if (particle)
        {
            particle.enableEmission = false;
        }
    }

    /// <summary>
    /// Until this is called whoShot stays null, and neither YouHit nor YouMiss is sent.
    /// </summary>
    private void getDad(GameObject shooter)
    {
        whoShot = shooter;
    }
}
