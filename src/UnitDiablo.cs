using UnityEngine;

public class UnitDiablo : Unit {
	// Use this for initialization
	public override void Start () {
		base.Start();
	}

	// Update is called once per frame
	public override void Update () {
		// move to click position
		
		if(Input.GetMouseButtonDown(0)) {
			Ray clickRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			RaycastHit clickHit;
			// A click that hits no collider leaves the current destination unchanged.
			if(Physics.Raycast(clickRay, out clickHit)) {
				agent.SetDestination(clickHit.point);
				
			}
		}
		
		base.Update();
	}
}
