/*
 * Feeds player input into the Animator. Start gives layers 1 to 3 full weight, and every frame the
 * Jump button and the Horizontal and Vertical axes become the Jump, Direction and Speed
 * parameters.
 */
using UnityEngine;


[RequireComponent(typeof(Animator))]
public class MacanimScript : MonoBehaviour
{
    protected Animator animator;

	private float h;
	private float v;
	
    void Start()
    {
		animator = GetComponent<Animator>();
    	animator.SetLayerWeight(1, 1);
        animator.SetLayerWeight(2, 1);
        animator.SetLayerWeight(3, 1);
	}

    void Update() 
    {
        animator.SetBool("Jump", Input.GetButton("Jump"));
		
		h = Input.GetAxis("HorizontalC");
		v = Input.GetAxis("VerticalC");
		
		h = Input.GetAxis("Horizontal");
		v = Input.GetAxis("Vertical");
		
		animator.SetFloat("Speed", v);
		animator.SetFloat("Direction", h);
	}
	
	public void AnimCallBack(string eventname)
	{

	}
}
