/*
 * Handles a bomber while it is airborne. Enabling the component takes the unit off its AI, clears
 * its target, turns on gravity and sets the Airborne animation. Update then waits for a landing.
 * On landing it restores the AI, nav agent and animation, and deals area damage through TakeSlam
 * if Slam was called during the flight. It then disables itself, so it has to be enabled again for
 * the next launch.
 */
using UnityEngine;

public class BomberRecovery : MonoBehaviour
{
    private NavMeshAgent agent;
    private UnitAIBomber unit;
    private Health health;
    private TakeSlam takeSlam;
    private Animator animator;
    private bool slam;
    public float slamAoE = 20f;
    public float slamDmg = 25f;

    private void Start()
    {
    }

    private void OnEnable()
    {
        // Components are fetched on every enable. The object needs UnitAIBomber, Health, TakeSlam
        // and an Animator in its children.
        this.agent = GetComponent<NavMeshAgent>();
        this.unit = GetComponent<UnitAIBomber>();
        this.animator = GetComponentInChildren<Animator>();
        this.health = GetComponent<Health>();
        this.takeSlam = GetComponent<TakeSlam>();
        this.unit.target = null;
        this.unit.enabled = false;
        this.unit.rigidbody.useGravity = true;
        this.animator.SetBool("Airborne", true);
        gameObject.SendMessage("AirCondition", true, SendMessageOptions.DontRequireReceiver);
        // slam is reset on each launch, so a Slam from an earlier flight does not carry over.
        this.slam = false;
    }

    private void Update()
    {
        // Ground is checked only while not rising, so the upward launch is not taken as a landing
        // and a bomber already at rest still lands.
        if (rigidbody.velocity.y <= 0f)
        {
            // Drag is cleared once the bomber stops rising, so the fall is not slowed.
            this.health.rigidbody.drag = 0f;
            bool isGrounded = false;
            RaycastHit raycastHit;
            if (Physics.Raycast(transform.position, -Vector3.up, out raycastHit))
            {
                // Grounded means a non-trigger surface at most 1.1 units below the pivot whose
                // normal has a y above 0.9, which is a slope under about 26 degrees.
                isGrounded = (raycastHit.distance <= 1.1f && raycastHit.normal.y > 0.9f && !raycastHit.collider.isTrigger);
            }
            if (isGrounded)
            {
                this.unit.rigidbody.useGravity = false;
                gameObject.SendMessage("AirCondition", false, SendMessageOptions.DontRequireReceiver);
                this.unit.rigidbody.velocity = Vector3.zero;
                this.unit.rigidbody.angularVelocity = Vector3.zero;
                this.health.directionUpDown = true;
                this.agent.enabled = true;
                this.unit.enabled = true;
                this.animator.SetBool("Airborne", false);
                if (this.slam)
                {
                    takeSlam.AreaDamageEnemies(transform.position, slamAoE, slamDmg);
                }
                // Disabling stops the ground checks until the next OnEnable.
                enabled = false;
            }
        }
    }

    public void Slam()
    {
        this.slam = true;
    }
}
