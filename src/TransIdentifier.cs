using System.Collections.Generic;
using UnityEngine;

/*
    Add this script to the gameObject of which that transform will be in the TransformIdentity list of other script.
*/

public class TransIdentifier : MonoBehaviour {
	private static TransIdentifier ins;

    public TransIdentifier() {

    }
	public static TransIdentifier Ins {
		get{return ins;}
	}

	// Awake is called when the script instance is being loaded.
	void Awake()
	{
		ins = GetComponent<TransIdentifier>();
	}

    /// <summary>
    /// Returns a fresh list on each call; the order follows FindGameObjectsWithTag. Any identity
    /// other than SpawnPoint gives null, not an empty list.
    /// </summary>
    public List<Transform> GetTransformsWithType(CydaFen.TransformIdentity idt) {
        if (idt == CydaFen.TransformIdentity.SpawnPoint) {
            // Only active objects carrying the spawn point tag are found, so disabled spawn points
            // are skipped.
            GameObject[] gos = GameObject.FindGameObjectsWithTag(CydaFen.Const.Tag_SpawnPoint);
            List<Transform> listTrans = new List<Transform>();
            foreach (GameObject go in gos) {
                listTrans.Add(go.transform);
            }
            return listTrans;
        }
        return null;
    }
}
