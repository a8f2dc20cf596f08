/*
 * Spawns a copy of the arrow prefab at world point (x, y, z) with no rotation, logging each call.
 */
using UnityEngine;

public class SummonArrow : MonoBehaviour
{
    public GameObject arrow;
    public float x;
    public float y;
    public float z;

	public void SummonArrows(){
		Debug.Log("arrowSummoned");
		Instantiate(arrow,new Vector3(x,y,z),Quaternion.identity); 
    }
}
