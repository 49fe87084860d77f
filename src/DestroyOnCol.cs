using UnityEngine;

public class DestroyOnCol : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }

    //removes this effect object from the scene
    public void ClearFX()
    {
        // Destroys the whole GameObject this sits on, not just this component.
        Destroy(gameObject);
    }
}
