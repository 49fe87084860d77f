/*
 * Destroys its object once its particle system is no longer alive, or after timeFD seconds when
 * forceDestruction is set.
 */
using System;
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    public bool forceDestruction;
    public float timeFD = 3f;

    private void Start()
    {
    }

    private void Update()
    {
        if (particleSystem && particleSystem.IsAlive() == false)
        {
            Destroy(gameObject);
        }
        if (this.forceDestruction)
        {
            Destroy(gameObject, this.timeFD);
        }
    }
}
