using UnityEngine;
using UnityEngine.AI;

public class AIRootMotion : MonoBehaviour {

	public enum Crl {
		Animator,
		Agent
	}

	//use this to specify who takes control of the rotation, Animator means controlled by animation, Agent means controlled by agent
	private Crl rotationCrl = Crl.Agent;

	private Crl veloCrl;
	Animator animator;
	NavMeshAgent agent;
	// Use this for initialization
	void Start () {

		animator = GetComponentInChildren<Animator>();

		agent = gameObject.GetComponentInChildren<NavMeshAgent>();
		
		if(agent == null)
			agent = gameObject.AddComponent<NavMeshAgent>();
		
	}

	public void SetRotationControlledBy(Crl controller)
	{
		rotationCrl = controller;
	}	

	public void SetVeloControlledBy(Crl controller)
	{
		veloCrl = controller;
	}


	/// <summary>
	/// Rotation and agent velocity are set from here, so the agent and animation do not both move
	/// the body in the same frame.
	/// </summary>
	void OnAnimatorMove()
	{
		if(rotationCrl == Crl.Animator)
			transform.rotation = animator.rootRotation;
		else if(agent != null && rotationCrl == Crl.Agent && agent.desiredVelocity != Vector3.zero)
			transform.rotation = Quaternion.LookRotation(agent.desiredVelocity);


		// Root motion for the frame is turned into a velocity: a deltaPosition of 0.05 over 0.02 s
		// gives 2.5 units per second.
		if(agent != null && veloCrl == Crl.Animator)
    		agent.velocity = animator.deltaPosition / Time.deltaTime;
	}

}
