/*
 * Base for NavMeshAgent-driven units: Start copies moveSpeed and turnSpeed into the agent, and a
 * unit without an agent logs an error and disables itself.
 */
using UnityEngine;

[RequireComponent(typeof(NavMeshAgent))]
public class Unit : MonoBehaviour {
	protected NavMeshAgent agent;
	public float moveSpeed = 2f;
	public float turnSpeed = 180f;
	public float fastSpeed = 8f;
	public float fastTurnSpeed = 400f;
	
	public virtual void Start() {
		agent = GetComponent<NavMeshAgent>();
		if (!agent) {
			Debug.LogError("UnitAI.Start() " + name + " has no NavMeshAgent!");
			enabled = false;
			return;
		}
		agent.speed = moveSpeed;
		agent.angularSpeed = turnSpeed;
	}
	
	public virtual void Update() {
		
	}
}
