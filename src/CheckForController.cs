/*
 * On start, passes usingController in a CheckController message to every object under this one
 * that holds a Health, then to this object itself. Objects without that method are skipped.
 */
using UnityEngine;

public class CheckForController : MonoBehaviour
{
    public bool usingController;
    private Health[] healths;

    private void Start()
    {
        this.healths = GetComponentsInChildren<Health>();
        foreach (Health health in this.healths)
        {
            health.gameObject.SendMessage("CheckController", this.usingController, SendMessageOptions.DontRequireReceiver);
        }
        SendMessage("CheckController", this.usingController, SendMessageOptions.DontRequireReceiver);
    }

    private void Update()
    {
    }
}
