using UnityEngine;

//Old script
public class CutSceneAudioManager : MonoBehaviour {

    /// <summary>
    /// Only SetAudioSource uses this one source; setting a new clip cuts off whatever it was
    /// playing.
    /// </summary>
    public AudioSource AudioSources;
    public AudioClip[] clip; //Takes in an array of audioclips


    void Start () {
        
    }
	
	
	void Update ()
    {

        
    }

    //Old script
    public void SetAudioSource(int i)
    {
        AudioSources.clip = clip[i];
        AudioSources.Play();
    }

    //Set the sound of certain clips
    public void SetSoundNum(int i)
    {
        // Plays a one-shot at the camera position so several clips can overlap, and needs a camera
        // tagged MainCamera.
        AudioSource.PlayClipAtPoint(clip[i], Camera.main.transform.position);

    }

}
