/*
 * Destroys its own object after destroyTime seconds of active time, one second by default.
 */
using UnityEngine;

public class DestroyThis : MonoBehaviour
{
	public float destroyTime = 1f;
	
	private float _countdown;

	void Update()
	{
		if(this.gameObject.activeInHierarchy)
		{
			_countdown += Time.deltaTime;
		
			if(_countdown >= destroyTime)
			{
				_countdown = 0f;
				Destroy(this.gameObject);
			}
		}
	}
}
