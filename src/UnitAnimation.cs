/*
 * Plays legacy Animation clips for a unit moved by a NavMeshAgent: idle at start, an optional
 * weapon clip on an upper layer, then a cross-fade between walk and idle each frame based on agent
 * speed. Start switches the component off when a required component is absent, so Update only runs
 * once everything is found.
 */
using UnityEngine;

public class UnitAnimation : MonoBehaviour {
    private NavMeshAgent agent;
    private UnitAI unit;
    
    public string idleAnim = "idle1";
    public string walkAnim = "walk";
    public string runAnim = "run";
    public string weaponAnim = "TopBlendWeapon";
    public Transform weaponBlendBone;
    
    // Use this for initialization
    void Start () {
        // Each failed check logs an error, disables this component and returns early, so Update
        // never uses a null agent or animation.
        if(!animation) {
            Debug.LogError("UnitAnimation.Start() " + name + " has no Animation Component!");
            enabled = false;
            return;
        }
        
        if(!string.IsNullOrEmpty(idleAnim))
            animation.Play(idleAnim);
        
        agent = GetComponent<NavMeshAgent>();
        if(!agent) {
            Debug.LogError("UnitAnimation.Start() " + name + " has no NavMeshAgent!");
            enabled = false;
            return;
        }
        
        unit = GetComponent<UnitAI>();
        if(!unit) {
            Debug.LogError("UnitAnimation.Start() " + name + " has no NavMeshAgent!");
            enabled = false;
            return;
        }
        
        if(!string.IsNullOrEmpty(weaponAnim)) {
            if(weaponBlendBone) {
                // Layer 1 overrides the base layer, and the mixing transform limits the clip to
                // weaponBlendBone and its children, so walk and idle still animate the rest of the
                // body.
                animation[weaponAnim].layer = 1;
                animation[weaponAnim].AddMixingTransform(weaponBlendBone);
                
                // start the animation (only the weapon blend bones get animated)
                if(unit.weapon)
                    animation.Play(weaponAnim);
            }
            
        }
        }
    // Update is called once per frame
    void Update () {
        // Speeds at or below 0.1 count as standing, so 0.05 plays idle and 0.2 plays walk.
        if(agent.velocity.magnitude > 0.1f) {
            animation.CrossFade(walkAnim);
        }
        else {
            animation.CrossFade(idleAnim);
        }
    
    }
}
