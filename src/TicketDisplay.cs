/*
 * Component whose Start and Update do nothing.
 */
using UnityEngine;

public class TicketDisplay : MonoBehaviour {

    void Start () {
	}
	
	void Update () {
	}
}
