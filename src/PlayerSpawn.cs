using UnityEngine;

public class PlayerSpawn : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    void OnDrawGizmos()
    {
        // Editor-only icon at the spawn point; drawn even when unselected, and scaled with
        // distance.
        Gizmos.DrawIcon(transform.position, "player.png", true);
    }
}
