using UnityEngine;

/// <summary>
/// for record game statuses
/// </summary>
public class Statictics : MonoBehaviour {
	static Statictics ins;
	public static Statictics Ins{ get { return ins; } } 

	[System.NonSerialized]
	public int infectedKillInMatch=0;

	[System.NonSerialized]
	public int shootCountInMatch=0;

	[System.NonSerialized]
	public int shootHitInMatch=0;

	[System.NonSerialized]
	public int healthLost = 0;


	[System.NonSerialized]
	public bool isMatchWon;
	// Use this for initialization


	void Awake () {
		ins = GetComponent<Statictics>();
	}

	/// <summary>
	/// reset stats when started a new ingame .
	/// </summary>
	public void ResetDataForNewMatch(){
		infectedKillInMatch = shootCountInMatch = healthLost = shootHitInMatch = 0;
		isMatchWon = false;
	}
}
