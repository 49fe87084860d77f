using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Ranged enemy. Wander and Patrol each pick the next move and hand control to Combat whenever a
/// target is set.
/// </summary>
public class UnitAIBomber : Unit {
    private bool atCrosshair = false; 
    private bool shouldMove = false; 
    private bool dodging = false; 
    private float missRate = 0;
    private float timeOnIt;
    private float timeOnThis;
    private Health health;
    private GameObject logic;
    private GameObject cam;
    private GateLogic gl;
    private Animator animator;
    
    public bool canWander = true;
    public bool canPatrol = true;
    public GameObject target;
    public FrogWeapon weapon;
    public float awareRange = 10.0f;
    public float bigAwareRange = 50.0f;
    public float wanderDistanceMax = -1.0f;
    private bool canMove = true;
    public float dodgeChance = 10;
    public float checksInSecond = 0.25f;
    public float timeDodging = 1;
    public float precision = 3; 
    public GameObject _RageSpirit;
    public GameObject _RagDoll;
    public int numSpirits = 3;
    private Vector3 startPosition = Vector3.zero;  
    public LayerMask enemyMask = 0;
    private List<GameObject> targets = new List<GameObject>();
    
    public override void Start() {
        base.Start();
        animator = GetComponentInChildren<Animator>();
        startPosition = transform.position;
        cam = GameObject.FindGameObjectWithTag("MainCamera");
        weapon = GetComponentInChildren<FrogWeapon>();
        logic = GameObject.FindWithTag("Logic");
        gl = logic.GetComponent<GateLogic>();
        health = GetComponent<Health>();
        StartCoroutine(LookForTargets());
        if(canWander)
            StartCoroutine(Wander());
        if(canPatrol && !canWander)//wander wins, so only one Combat runs
            StartCoroutine(Patrol());
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
    }
    
    void OnEnable() {
            rigidbody.velocity = Vector3.zero;
            rigidbody.angularVelocity = Vector3.zero;
    }


    public override void Update() {
        // Destroyed GameObjects compare equal to null in Unity, so they are dropped before a
        // target is chosen. When the list is empty, target keeps its previous value.
        targets.RemoveAll(item => item == null);
        if (targets.Count > 0) {
            target = targets[0];
        }
        
        // Once health falls below 100, the scan radius becomes 100 and is never reset.
        if(health.health < 100.0f)
            awareRange = 100.0f;
        
        // Only horizontal agent motion counts as walking.
        if (agent.velocity.x != 0 || agent.velocity.z != 0) {
            animator.SetFloat("Speed", 1);
        }
        else {
            animator.SetFloat("Speed", 0);
        }
        
        if (cam.camera.enabled) {
            RaycastHit hit;
            Ray ray = Camera.main.ViewportPointToRay (new Vector3(0.5f, 0.5f, 0));
            if (Physics.Raycast(ray, out hit, 100)) {
                if (hit.transform.gameObject == transform.gameObject) {
                    atCrosshair = true;
                    if (atCrosshair == true) {
                        timeOnIt += Time.deltaTime;
                        // checksInSecond is an interval, not a rate. At 0.25, the dodge roll
                        // happens every 0.25 s of continuous aim, about four times a second.
                        if (timeOnIt > checksInSecond) {
                            timeOnIt = 0;
                            // The int overload gives 0 to 100 inclusive. With dodgeChance 10, the
                            // rolls 0 to 9 pass, which is 10 chances in 101 per check.
                            float chance = Random.Range(0,101);
                            if (chance < dodgeChance) {
                                shouldMove = true;
                                dodging = true;
                            }
                            else if (!dodging) {
                                shouldMove = false;
                            }
                        }
                    }
                    else if (!dodging) {
                        atCrosshair = false;
                        shouldMove = false;
                    }
                }
                else {
                    atCrosshair = false;
                }
            }
        }
        
        // A dodge lasts timeDodging seconds. Ending it re-enables sidesteps and restores the
        // normal agent speeds that the sidestep raised.
        if (dodging == true) {
            timeOnThis += Time.deltaTime;
            if (timeOnThis > timeDodging) {
                timeOnThis = 0;
                dodging = false;
                canMove = true;
                agent.speed = moveSpeed;
                agent.angularSpeed = turnSpeed;
            }
        }
        // shouldMove only survives the frame while a dodge is running.
        if (!dodging) {
            shouldMove = false;
        }
        
        base.Update();
    }
    
    IEnumerator LookForTargets() {        
        // wait for things to figure themselves out
        yield return new WaitForSeconds(Random.Range(0.0f, 1.0f));
        while(true) {
            // Anything on enemyMask that enters the radius stays in targets until it is destroyed,
            // even after it leaves range.
            Collider[] enemies = Physics.OverlapSphere(transform.position, awareRange, enemyMask);
            foreach(Collider enemy in enemies) {
                if (!targets.Contains(enemy.gameObject)) targets.Add(enemy.gameObject);
            }
            // SortByDistance returns -1 when a is nearer, so nearer objects sort first and
            // targets[0] ends up as the nearest one in the list.
            targets.Sort(SortByDistance);
            yield return new WaitForSeconds(1.0f);
        } 
    }
    
    /// <summary>
    /// Null or destroyed entries, and equal distances, compare as equal.
    /// </summary>
    int SortByDistance(GameObject a, GameObject b) {
        if(!a || !b) return 0;
            if(Vector3.Distance(transform.position, a.transform.position) <
                Vector3.Distance(transform.position, b.transform.position))
                return -1;
            return Vector3.Distance(transform.position, a.transform.position) >
                Vector3.Distance(transform.position, b.transform.position) ? 1 : 0;
    }
    
    IEnumerator Combat() { // moves until it reaches target then it starts to attack and move at them
        while(target) {
            if(weapon) {
                if(!target) yield break;
                // move to the target if he's close enough
                while(target && Vector3.Distance(transform.position, target.transform.position) > weapon.range) {
                    while(!agent.enabled) yield return null; // wait until agent is on, used this to finally stop the console error
                    if(!target) yield break;
                    agent.SetDestination(target.transform.position);
                    yield return null;
                }
                
                if(!target) yield break;
                
                // stop moving;
                while(!agent.enabled) yield return null;
                agent.Stop();
                
                // turn to face it
                if(!target) yield break;
                Vector3 targetDelta = target.transform.position - transform.position;
                Vector3 targetDir = targetDelta.normalized;
                // Turning stops within 30 degrees of the target. turnSpeed is in degrees per
                // second, so 120 at a 0.02 s frame turns 2.4 degrees.
                while(target && Vector3.Angle(transform.forward, targetDir) > 30) {
                    // slerp using a max of 180 deg rotation
                    transform.forward = Vector3.RotateTowards(transform.forward, targetDir, turnSpeed * Time.deltaTime * Mathf.Deg2Rad, 1);
                    yield return null;
                    if(!target) break;
                    targetDelta = target.transform.position - transform.position;
                    targetDir = targetDelta.normalized;
                }
                
                if(!target) yield break;
                
                // point the weapon at it
                weapon.transform.LookAt(target.transform.position+new Vector3(0,0.3f,0));
                
                // try to attack it
                weapon.Attack(target);
               
                // get a little bit away to shoot at it from that total gangsta range
            if (shouldMove == true) {
                while (target) {
                    if (shouldMove == true && canMove == true) {
                        // The int overload gives only 0 or 1, so exactly one of the two branches
                        // below runs: 0 goes left, 1 goes right.
                        float chance = Random.Range(0,2);
                        if (chance < 0.5) {
                            agent.speed = fastSpeed;
                            agent.angularSpeed = fastTurnSpeed;
                            while (!agent.enabled) yield return null; // wait until agent is on, used this to finally stop the console error
                            if(!target) yield break;
                            agent.SetDestination(transform.position + Vector3.left * 0.5f);
                            // This blocks further sidesteps until the dodge timer in Update sets
                            // canMove back to true.
                            canMove = false;
                        }
                        if (chance > 0.5) {
                            agent.speed = fastSpeed;
                            agent.angularSpeed = fastTurnSpeed;
                            while (!agent.enabled) yield return null; // wait until agent is on, used this to finally stop the console error
                            if(!target) yield break;
                            agent.SetDestination(transform.position + Vector3.right * 0.5f);
                            canMove = false;
                        }
                        yield return null;
                    }
                    else {
                        // Combat ends once dodging stops or a sidestep has been made. The calling
                        // loop restarts it if a target remains.
                        yield break;
                    }
                }
            }
                // missRate counts misses since the last hit. With precision 3, the unit steps 0.25
                // aside after the third miss in a row.
                if (missRate >= precision) {
                    while (target) {
                        if (missRate >= precision) {
                            missRate = 0;
                            float chance = Random.Range(0,2);
                            if (chance < 0.5) {
                                while (!agent.enabled) yield return null; // wait until agent is on, used this to finally stop the console error
                                if(!target) yield break;
                                agent.SetDestination(transform.position + Vector3.left * 0.25f);
                            }
                            if (chance > 0.5) {
                                while (!agent.enabled) yield return null; // wait until agent is on, used this to finally stop the console error
                                if(!target) yield break;
                                agent.SetDestination(transform.position + Vector3.right * 0.25f);
                            }
                            yield return null;
                        }
                        else yield break;
                    }
                }
            }
            else { // no weapon? GRR RUN
                while (target) {
                    // The destination is the own position mirrored away from the target. At 4
                    // units from the target, it aims for a point 8 units from it.
                    agent.SetDestination(transform.position + (transform.position - target.transform.position));
                    yield return null;
                }
            }
            yield return null;
        }
    }
    
    IEnumerator Wander() { // move to a new random point nearby, fighting first whenever there is a target
        Vector3 destination = transform.position;
        float wanderTime = 0;
        while(true) {
            // if he is fighting don't move
            if(target) {
                // This waits until Combat finishes. Only one of Wander and Patrol runs, so only one
                // Combat does.
                yield return StartCoroutine(Combat());
            }
            // if there's a wander max distance, check that we haven't exceeded it
            if(wanderDistanceMax != -1 &&
               (Vector3.Distance(transform.position, startPosition) > wanderDistanceMax)) {
                destination = startPosition;
            }
            else {
                // The random offset is up to 10 units on x and z.
                destination = transform.position + new Vector3(Random.Range(-10.0f, 10.0f), 0.0f, Random.Range(-10.0f, 10.0f));
                wanderTime = Random.Range(3.0f, 6.0f);
            }
            while(!agent.enabled) yield return null; // wait until agent is on, used this to finally stop the console error
            agent.SetDestination(destination);
            
            // Wander picks a new destination every second, whatever wanderTime holds.
            yield return new WaitForSeconds(1);
            wanderTime--;
        }
    }
    
    IEnumerator Patrol() { // move to random nearby points at random intervals, fighting first whenever there is a target
        Vector3 destination = transform.position;
        float wanderTime = 0;
        while(true) {
            // if he is fighting don't move
            if(target) {
                yield return StartCoroutine(Combat());
            }
            // if there's a wander max distance, check that we haven't exceeded it
            if(wanderDistanceMax != -1 &&
               (Vector3.Distance(transform.position, startPosition) > wanderDistanceMax)) {
                destination = startPosition;
            }
            else {
                destination = transform.position + new Vector3(Random.Range(-10.0f, 10.0f), 0.0f, Random.Range(-10.0f, 10.0f));
                wanderTime = Random.Range(1.0f, 3.0f);
            }
            while(!agent.enabled) yield return null; // wait until agent is on, used this to finally stop the console error
            agent.SetDestination(destination);
            
            // While heading back to start, wanderTime is not re-rolled and drops by 1 each pass.
            // For example, 2.5 becomes 1.5, then 0.5, then -0.5.
            yield return new WaitForSeconds(wanderTime);
            wanderTime--;
        }
    }
    public void OnDie() {
        // This stops Combat, Wander and Patrol so they no longer drive the agent during teardown.
        StopAllCoroutines();
        GameObject RagDoll = Instantiate(_RagDoll, this.transform.position + new Vector3(0, 0.2f, 0), Quaternion.identity) as GameObject;
        RagDoll.transform.rotation = this.transform.rotation;
        for(int i = 0; i < numSpirits; i++) {
            // Spirits spread from -1 to 1 on x and 0 to 2 on y, with no z offset.
            GameObject Souls = Instantiate(_RageSpirit, this.transform.position + new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(0.0f, 2.0f), 0), Quaternion.identity) as GameObject;
            Souls.transform.rotation = this.transform.rotation;
        }
        
        // A soul is counted only for units that have a parent transform.
        if(this.transform.parent) {
            gl.soulsGathered++;
        }
        Destroy(gameObject);
    }
    
    public void HeyYouHit() { // reset miss rate
        missRate = 0;
    }
    
    public void HeyYouMiss() { // add to miss rate
        missRate++;
    }
    
    void OnTriggerEnter(Collider check) {
        KillingArea KA =  check.GetComponent<KillingArea>();
        if(KA) {
            // this checks if whatever enters the trigger is a KillingArea
            KA.KillWhatIsInside(gameObject);
        }
    }
}
