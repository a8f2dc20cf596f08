using UnityEngine;

public class lerpUp : MonoBehaviour {

    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        // Moves up 0.01 world units per frame, so the speed depends on frame rate.
        gameObject.transform.position = new Vector3(transform.position.x, transform.position.y + 0.01f, transform.position.z);

    }
}
