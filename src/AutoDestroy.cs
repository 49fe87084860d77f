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
        // Removes the object once its particle system has no live particles.
        if (base.particleSystem && base.particleSystem.IsAlive() == false)
        {
            UnityEngine.Object.Destroy(base.gameObject);
        }
        if (this.forceDestruction)
        {
            // Runs every frame while set. The first scheduled destruction, timeFD seconds later,
            // is the one that takes effect.
            UnityEngine.Object.Destroy(base.gameObject, this.timeFD);
        }
    }
}
