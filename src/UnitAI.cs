/*
 * Enemy AI built on Unit. LookForTargets collects colliders on enemyMask within awareRange once a
 * second into a distance-sorted list, and Update copies its first live entry into target. Wander
 * or Patrol moves the unit and hands control to Combat whenever a target exists. Combat either
 * closes to weapon range, turns, fires and may then sidestep or run to cover, or, without a
 * weapon, charges and damages the target on contact before damaging itself. Update also raycasts
 * from the screen centre to start random dodges while aimed at, and OnDie leaves a ragdoll,
 * spirits and area damage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitAI : Unit {
	// Modded values
	public GameObject _RageSpirit;
	public GameObject _RagDoll;
	public GameObject target;
	public bool canWander = true;
	/// <summary>
	/// Destinations for a dodge; when empty, the unit sidesteps along its right axis instead.
	/// </summary>
	public List<GameObject> coverNodes = new List<GameObject>();
	bool canMove = true;
	public bool canPatrol;
	public GameObject[] patrolNodes;
	/// <summary>
	/// Index into patrolNodes, advanced in Patrol once within 2 units of that node and wrapped to 0
	/// past the end.
	/// </summary>
	int targetPatrolNode;

	public float awareRange = 10f;
	public float bigAwareRange = 50f;
	public float dodgeChance = 10f;
	public float checksInSecond = 0.25f;
	public float timeDodging = 1f;
	/// <summary>
	/// -1 means no leash; any other value makes Wander head back to startPosition once farther than
	/// this.
	/// </summary>
	public float wanderDistanceMax = -1.0f;
	public float contactDmg = 100f;
	/// <summary>
	/// Number of misses counted by HeyYouMiss, with HeyYouHit resetting it, at which Combat
	/// sidesteps.
	/// </summary>
	public float precision = 3f;
	public float deathExplosionDmg = 60f;
	public float deathExplosionRadius = 10f;
	public float destroyRagTime = 900000f;
	public float explosionDelay = 2f;
	public int numSpirits = 3;
	/// <summary>
	/// OverlapSphere with mask 0 matches no layer, so LookForTargets finds nothing until layers are
	/// set here.
	/// </summary>
	public LayerMask enemyMask = 0;

	Vector3 startPosition = Vector3.zero;
	bool atCrosshair;
	bool dodging;
	float missRate;
	float timeOnIt;
	float timeOnThis;
	List<GameObject> targets = new List<GameObject>();
	public Weapon weapon;
	Health health;
	Animator animator;
	TakeExplosiveSlam exSlam;
	GameObject logic; //This is going to hold the gate logic object.
	GameObject cam; //This is the main camera as part of the dodging code.
	GateLogic gl; //This is going to be a script reference for the gatelogic script.
	public AudioClip explosionAlert;

	public override void Start () {
		base.Start();
		animator = GetComponentInChildren<Animator>();
		startPosition = transform.position;
		cam = GameObject.FindGameObjectWithTag("MainCamera"); //This is the part of the "dodge on aim" elements.
		logic = GameObject.FindWithTag("Logic");
		// gl is read only in OnDie, to count souls.
		gl = logic.GetComponent<GateLogic>();
		weapon = GetComponentInChildren<Weapon>();
		exSlam = GetComponent<TakeExplosiveSlam>();
		health = GetComponent<Health>();

		// Combat is only started from Wander or Patrol, so a unit with both off scans for targets
		// but never attacks. Patrol wins when both are on, so only one Combat runs.
		StartCoroutine(LookForTargets());
		if (canWander && !canPatrol) {
			StartCoroutine(Wander());
		}
		if (canPatrol) {
			StartCoroutine(Patrol());
		}
		// Starts the rigidbody at rest; OnEnable does the same, and Update does it every frame for
		// unarmed units.
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
	}

	void OnEnable() {
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
	}
	
	public override void Update() {
		if (!weapon) {
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}

		// Combat clears updateRotation, so while fighting the unit faces its target rather than
		// its path.
		if (!agent.updateRotation && target) {
			transform.LookAt(target.transform.position);
		}
		// Destroyed objects compare equal to null, so they are dropped before index 0, the nearest
		// after LookForTargets' sort, becomes target. An emptied list leaves target as it was
		// until that object is destroyed.
		targets.RemoveAll(item => item == null);
		if (targets.Count > 0) {
			target = targets[0];
		}

		// Any damage widens the scan radius to 100 permanently, so a hurt unit notices targets far
		// beyond its normal range.
		if (health.health < health.healthMax) {
			awareRange = 100f;
		}

		// Only horizontal agent motion counts, and Speed is set as a 0 or 1 switch rather than a
		// magnitude.
		if ((agent.velocity.x != 0f) || (agent.velocity.z != 0f)) {
			animator.SetFloat("Speed", 1);
		} else {
			animator.SetFloat("Speed", 0);
		}

		if (cam.camera.enabled) { //This is this enemies own version of the "Am I being aimed at?" code. It comes with a dodging function if "true".
			RaycastHit hit;
			Ray checkAim = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
			if(Physics.Raycast (checkAim, out hit, 100f)) {
				if (hit.transform.gameObject == transform.gameObject) {
					atCrosshair = true;
					if(atCrosshair) {
						// timeOnIt grows only on frames the centre ray hits this unit and is not
						// reset when the aim moves off, so checks come after checksInSecond
						// seconds of total aim time.
						timeOnIt += Time.deltaTime;
						if(timeOnIt > checksInSecond) {
							timeOnIt = 0f;
							// The int overload gives 0 to 100, so with dodgeChance 10 the values 0
							// to 9 start a dodge: 10 of 101 outcomes.
							float checker = UnityEngine.Random.Range(0, 101);
							if(checker < dodgeChance) {
								dodging = true;
							}
						}
					}
				} else {
					atCrosshair = false;
				}
			}
		}
		// A dodge lasts timeDodging seconds; then canMove returns and the Unit speeds replace the
		// fast ones Combat set.
		if(dodging) {
			timeOnThis += Time.deltaTime;
			if(timeOnThis > timeDodging) {
				dodging = false;
				timeOnThis = 0f;
				canMove = true;
				agent.speed = moveSpeed;
				agent.angularSpeed = turnSpeed;
			}
		}
		base.Update();
	}

	/// <summary>
	/// The random first delay of up to half a second keeps units spawned together from scanning on
	/// the same frame. Targets are only added here and leave the list only when destroyed, so one
	/// that walks out of range stays.
	/// </summary>
	IEnumerator LookForTargets() {
		agent.updateRotation = true;
		yield return new WaitForSeconds(
			Random.Range(0f, 0.5f)
			);
		while (true) {
			Collider[] enemies = Physics.OverlapSphere(transform.position, awareRange, enemyMask);
			foreach (Collider enemy in enemies) {
				if (!targets.Contains (enemy.gameObject)) {
					targets.Add(enemy.gameObject);
				}
			}
			targets.Sort(SortByDistance);
			yield return new WaitForSeconds(1);
		}
	}

	/// <summary>
	/// Comparison for List.Sort, nearest to this unit first; used for both targets and coverNodes.
	/// A missing object compares equal to anything.
	/// </summary>
	int SortByDistance(GameObject a, GameObject b) {
		if (!a || !b) {
			return 0;
		}
		if (Vector3.Distance(transform.position, a.transform.position) < Vector3.Distance(transform.position, b.transform.position)) {
			return -1;
		} else {
			return Vector3.Distance(transform.position, a.transform.position) > Vector3.Distance(transform.position, b.transform.position) ? 1 : 0;
		}
	}

	/// <summary>
	/// Returns once target is gone. After each yield the target may have been destroyed, hence the
	/// repeated checks, and every agent call first waits while the agent is disabled.
	/// </summary>
	IEnumerator Combat() {
		while (target) {
			agent.updateRotation = false;

			if (weapon) {
				if (!target) {
					yield break;
				}
				// Chases by resetting the destination every frame until within weapon.range.
				while (target && Vector3.Distance(transform.position, target.transform.position) > weapon.range) {
					while (!agent.enabled) {
						yield return null;
					}
					if (!target) {
						yield break;
					}
					agent.SetDestination(target.transform.position);
					yield return null;
				}
				if (!target) {
					yield break;
				}
				while (!agent.enabled) {
					yield return null;
				}
				// Halts the agent so the unit turns and fires in place.
				agent.Stop();

				if (!target) {
					yield break;
				}
				Vector3 targetDelta = target.transform.position - transform.position;
				Vector3 targetDir = targetDelta.normalized;
				// Turns by turnSpeed degrees per second until within 30 degrees: at 180 and 60 fps
				// that is 3 degrees a frame, so a target 90 degrees off takes about 20 frames.
				while (target && Vector3.Angle(transform.forward, targetDir) > 30) {
					transform.forward = Vector3.RotateTowards(transform.forward, targetDir, turnSpeed * Time.deltaTime * Mathf.Deg2Rad, 1);
					yield return null;
					if (!target) { break; }
					targetDelta = target.transform.position - transform.position;
					targetDir = targetDelta.normalized;
				}
				if (!target) {
					yield break;
				}
				// Aims 0.3 units above the target's pivot.
				weapon.transform.LookAt(target.transform.position + new Vector3(0, 0.3f, 0));
				weapon.Attack();			
				// Entered only if Update already started a dodge. Once a destination is set,
				// canMove is false, so the next pass takes the yield break and this Combat call
				// ends.
				if (dodging) {
					while (target) {
						if (dodging && canMove) {
							if (coverNodes.Count <= 0){
								Vector3 lookLeft = Vector3.zero;
								Vector3 lookRight = Vector3.zero;
								RaycastHit hit1;
								if (Physics.Raycast (transform.position, -transform.right, out hit1, 50f)) {
									lookLeft = hit1.transform.position - transform.position;
								}
								RaycastHit hit2;
								if (Physics.Raycast (transform.position, transform.right, out hit2, 50f)) {
									lookRight = hit2.transform.position - transform.position;
								}
								
								// Distances use the hit objects' positions, not the hit points.
								// When the left object is at least as far as the right one,
								// including when neither ray hits, the unit runs to the right
								// ray's hit point, or 5 units right if that ray hit nothing.
								if (lookLeft.magnitude >= lookRight.magnitude) {
									agent.speed = fastSpeed;
									agent.angularSpeed = fastTurnSpeed;
									while (!agent.enabled) {
										yield return null;
									}
									if (!target) {
										yield break;
									}
									agent.SetDestination(hit2.collider ? hit2.point : transform.position + transform.right * 5);
									canMove = false;
									yield return null;
								}
								
								// Reached only when the right object is farther; runs to the left
								// hit point, or 5 units left.
								if (lookLeft.magnitude < lookRight.magnitude) {
									agent.speed = fastSpeed;
									agent.angularSpeed = fastTurnSpeed;
									while (!agent.enabled) {
										yield return null;
									}
									if (!target) {
										yield break;
									}
									agent.SetDestination(hit1.collider ? hit1.point : transform.position + transform.right * -5);
									canMove = false;
									yield return null;
								}
							}
							else {
								agent.speed = fastSpeed;
								agent.angularSpeed = fastTurnSpeed;
								while(!agent.enabled) {
									yield return null;
								}
								if(!target){
									yield break;
								}
								coverNodes.Sort(SortByDistance);
								// When the first is within 3 units it uses the second, if there is one.
								if(Vector3.Distance(transform.position, coverNodes[0].transform.position) >= 3f) {
									agent.SetDestination(coverNodes[0].transform.position);
								}
								else if (coverNodes.Count > 1) {
									agent.SetDestination(coverNodes[1].transform.position);
								}
								// If the only node is within 3 units, no destination is set, yet
								// canMove still clears and the dodge loop ends.
								canMove = false;
								yield return null;
							}
							yield return null;
						}
						else
							yield break;
					}
				}
				
				// After precision misses the count resets and the unit steps 5 units sideways;
				// here equal distances or no hits go left, the opposite of the dodge branch. The
				// next pass ends Combat unless precision misses arrive again meanwhile.
				if (missRate >= precision) {
					while (target) {
						if (missRate >= precision) {
							missRate = 0f;
							
							Vector3 lookLeft = Vector3.zero;
							Vector3 lookRight = Vector3.zero;
							RaycastHit hit1;
							if (Physics.Raycast (transform.position, -transform.right, out hit1, 50f)) {
								lookLeft = hit1.transform.position - transform.position;
							}
							RaycastHit hit2;
							if (Physics.Raycast (transform.position, transform.right, out hit2, 50f)) {
								lookRight = hit2.transform.position - transform.position;
							}
							
							if (lookLeft.magnitude >= lookRight.magnitude) {
								while (!agent.enabled) {
									yield return null;
								}
								if (!target) {
									yield break;
								}
								// Left
								agent.SetDestination(transform.position + transform.right * -5);
								yield return null;
							}
							
							if (lookLeft.magnitude < lookRight.magnitude) {
								while (!agent.enabled) {
									yield return null;
								}
								if (!target) {
									yield break;
								}
								agent.SetDestination(transform.position + transform.right * 5);
								yield return null;
							}
							yield return null;
						}
						else
							yield break;
					}
				}
			} else { // no weapon found, charge directly
				// Follows the target; within 2.5 units it deals contactDmg, plays the alert if
				// set, waits explosionDelay seconds, then deals 200 damage to itself.
				while (target) {
					rigidbody.velocity = Vector3.zero;
					rigidbody.angularVelocity = Vector3.zero;
					while (!agent.enabled) {
						yield return null;
					}
					if (!target) {
						yield break;
					}
					agent.SetDestination(target.transform.position);
					if(Vector3.Distance(transform.position, target.transform.position) < 2.5f) {
						Health pHealth = target.GetComponent<Health>();
						pHealth.Damage(contactDmg, false, true, false, false, false);
						if(explosionAlert) {
							audio.PlayOneShot(explosionAlert);
						}
						animator.SetBool("Attacking", true);
						yield return new WaitForSeconds(explosionDelay);
						health.Damage(200, false, false, false, false, true);
					}
					yield return null;
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Each pass picks a random point up to 10 units away on each horizontal axis and waits 1 to 3
	/// seconds. When leashed and beyond wanderDistanceMax it heads to startPosition instead,
	/// without drawing a new wait, so wanderTime keeps dropping by one per pass.
	/// </summary>
	IEnumerator Wander() {
		Vector3 destination = transform.position;
		float wanderTime = 0;
		while (true) {
			if (target) {
				// Blocks here until Combat finishes, that is, until there is no target.
				yield return StartCoroutine(Combat());
			} else if (!target) {
				agent.updateRotation = true;//Combat turned it off

				// create a target to move
				if (wanderDistanceMax != -1) {
					if (Vector3.Distance(transform.position, startPosition) > wanderDistanceMax) {
						destination = startPosition;
					} else {
						destination = transform.position + new Vector3(
							Random.Range(-10f, 10f),
							0,
							Random.Range(-10f, 10f)
							);
						wanderTime = UnityEngine.Random.Range(1f, 3f);
					}
				} else {
					destination = transform.position + new Vector3(
						Random.Range(-10f, 10f),
						0,
						Random.Range(-10f, 10f)
						);
					wanderTime = UnityEngine.Random.Range(1f, 3f);
				}
				while (!agent.enabled) {
					yield return null;
				}
				agent.SetDestination(destination);
			}

			// wait until we reach the target or time is more than 3 sec
			yield return new WaitForSeconds(wanderTime);
			wanderTime--;
		}
	}

	/// <summary>
	/// Visits patrolNodes in order, moving on within 2 units and wrapping to the first, and
	/// reissues the destination once a second. With no nodes it runs Wander in its place, which
	/// loops forever, so that call never returns.
	/// </summary>
	IEnumerator Patrol() {
		Vector3 destination = transform.position;
		while (true) {
			if (target) {
				yield return StartCoroutine(Combat());
			} else if (!target) {
				agent.updateRotation = true;//Combat turned it off
				
				// create a target to move
				if (patrolNodes.Length <= 0) {
					yield return StartCoroutine(Wander());
				} else {
					destination = patrolNodes[targetPatrolNode].transform.position;
				}

				if (Vector3.Distance(transform.position, patrolNodes[targetPatrolNode].transform.position) <= 2f) {
					targetPatrolNode++;
					if (targetPatrolNode >= patrolNodes.Length) {
						targetPatrolNode = 0;
					}
				}

				while (!agent.enabled) {
					yield return null;
				}
				agent.SetDestination(destination);
			}
			
			yield return new WaitForSeconds(1);
		}
	}
	
	/// <summary>
	/// Stops this component's coroutines first so Combat or movement cannot act on the dying unit.
	/// Spirits appear up to 1 unit sideways and 2 up. A soul is counted only for units with a
	/// parent, such as the enemies TutorialLogic and TutorialTrigger spawn under the logic object.
	/// </summary>
	public void OnDie() {
		StopAllCoroutines();
		if (exSlam) {
			exSlam.AreaDamageEnemies(transform.position, deathExplosionRadius, deathExplosionDmg);
		}
		if (_RagDoll) {
			GameObject ourRagDoll = Instantiate(_RagDoll, transform.position + new Vector3(0,0.2f,0), Quaternion.identity) as GameObject;
			ourRagDoll.transform.rotation = transform.rotation;
			Destroy(ourRagDoll, destroyRagTime);
		}
		for (int i = 0; i < numSpirits; i++) {
			GameObject ourSpirit = Instantiate(_RageSpirit, transform.position + new Vector3(Random.Range(-1f, 1f), Random.Range(0f, 2f), 0), Quaternion.identity) as GameObject;
			ourSpirit.transform.rotation = transform.rotation;
		}
		if (transform.parent) {
			gl.soulsGathered++;
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// Resets the miss count that Combat compares with precision.
	/// </summary>
	public void HeyYouHit() {
		missRate = 0;
	}

	/// <summary>
	/// Each miss adds one; reaching precision triggers Combat's sidestep.
	/// </summary>
	public void HeyYouMiss() {
		missRate++;
	}
	
	
	/// <summary>
	/// Every physics step inside a trigger that has a KillingArea hands this unit to it.
	/// </summary>
	private void OnTriggerStay(Collider check)
	{
		KillingArea ourKillBox = check.GetComponent<KillingArea>();
		if (ourKillBox) {
			ourKillBox.KillWhatIsInside(gameObject);
		}
	}
}
