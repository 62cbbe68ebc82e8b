using UnityEngine;

public class PlayerAnimation : MonoBehaviour {

	public Player Player;
	
	public float DiveDelay = 0.2f;
	
	Animator animator;
	
	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
		
		animator.SetTrigger("Fly");
	}
	
	// Update is called once per frame
	void Update () {
		
		// Triggers are set every frame; Animator consumes them, keeping the state in step with
		// Diving.
		if(Player.Diving)
		{
			Dive();
		}
		else if(!Player.Diving)
		{
			Fly ();
		}
		
	}

	void Fly()
	{
		animator.SetTrigger("Fly");
	}
	
	void Dive()
	{
		animator.SetTrigger("Dive");
	}

}
