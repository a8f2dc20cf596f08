/*
 * An animator state behaviour whose Update has an empty body.
 */
using UnityEngine;

public class Controller : StateMachineBehaviour {
	void Update () {
		
    }
}
