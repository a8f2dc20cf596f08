/*
 * FocusOnCarrot points the camera tracker at the first child. Fertilise plays the farm's star
 * particles, updates its carrot and returns the camera to free mode.
 */
using UnityEngine;

public class TsukiFertilise : MonoBehaviour
{
    public void FocusOnCarrot()
    {
        GameManager.instance.cameraManager.Track(transform.GetChild(0));
    }

    public void Fertilise()
    {
        print("updating carrot");
        GameManager.instance.farm.starParticles.Play();
        GameManager.instance.farm.UpdateCarrot();
        GameManager.instance.cameraManager.FreeCam();
    }
}
