/*
 * Picks and plays the background music clip for where the player is, and keeps its volume matched
 * to the saved volume setting. The choice runs once whenever start is set, which happens at Start
 * and each time the app regains focus. The sub-location of the current activity overrides the
 * choice made from the broad location, and an unlisted sub-location keeps that earlier choice.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public int _currentSound;

    public static AudioManager instance;

    [System.Serializable]
    public class Sound
    {
        public string title;
        public AudioClip clip;

        [Range(0f, 1f)]
        public float volume;

        [Range(.1f, 3f)]
        public float pitch;
    }

    public Sound[] _sounds;

    public bool start;

    public AudioSource _MusicSource;

    void Awake()
    {
        instance = this;
    }
    void Start()
    {

        start = true;

    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            start = true;
        }
    }

    private void Update()
    {
        // Reapplied every frame so that a volume change in the save takes effect without
        // restarting the track.
        _MusicSource.volume = GameManager.instance._save._volumn;

        if (start)
        {
            start = false;
            if (GameManager.instance._save._location == GameManager.Location.MushroomVillage)
            {
                _currentSound = 0;
            }
            else if (GameManager.instance._save._location == GameManager.Location.City)
            {
                _currentSound = 3;
            }

            // Runs after the location check, so a listed sub-location wins; for example, a City
            // save with the GreatCity_CityHub activity first gets 3, then 2.
            switch (GameManager.instance.GetCurrentActivity().location)
            {
                case GameManager.SubLocation.MushroomVillage_TrainOut:
                    _currentSound = 7;
                    break;
                case GameManager.SubLocation.MushroomVillage_Home:
                    _currentSound = 0;
                    break;
                case GameManager.SubLocation.MushroomVillage_TownHub:
                    _currentSound = 0;
                    break;
                case GameManager.SubLocation.MushroomVillage_TrainStation:
                    _currentSound = 0;
                    break;
                case GameManager.SubLocation.GreatCity_CubicleHotel:
                    _currentSound = 1;
                    break;
                case GameManager.SubLocation.GreatCity_GrandHotel:
                    _currentSound = 8;
                    break;
                case GameManager.SubLocation.GreatCity_CityHub:
                    _currentSound = 2;
                    break;
                case GameManager.SubLocation.GreatCity_TrainStation:
                    _currentSound = 7;
                    break;
                case GameManager.SubLocation.GreatCity_TrainOut:
                    _currentSound = 7;
                    break;
                case GameManager.SubLocation.GreatCity_Mall:
                    _currentSound = 3;
                    break;

            }

            // Every index chosen above must exist in _sounds, so the array needs at least nine
            // entries to cover index 8.
            _MusicSource.clip = _sounds[_currentSound].clip;
            _MusicSource.volume = GameManager.instance._save._volumn;
            _MusicSource.pitch = _sounds[_currentSound].pitch;
            _MusicSource.Play();
        }
    }

    public void SfxPlay()
    {
        // Plays element 5 of _sounds as a one-shot at the camera position, at the saved sfx
        // volume.
        AudioSource.PlayClipAtPoint(_sounds[5].clip, Camera.main.transform.position, GameManager.instance._save._sfx);

    }

}
