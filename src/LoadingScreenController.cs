/*
 * A loading screen with a random background texture and colour, scrolling textures and a progress
 * bar. Two seconds in, it checks for the save file. If the file exists, it shows a random tip and
 * loads the named scene. Otherwise it activates the intro and loads the opening cinematic with
 * activation held. When a held load reaches 0.9, the bar fades out and a tap lets the scene
 * activate.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.IO;

public class LoadingScreenController : MonoBehaviour {
	public AsyncOperation async;
    public string SceneName;

    //Tips
    public Animator _tipsAnim;
    public Text _tipsDescription;
    public Image _tipsSprite;

    public RawImage background;
    public Image fillSlide;
    public RawImage fillBg;
    public Slider loadingSlider;
    public CanvasGroup loadingBar;
    public Text loadingText;
    public Tips[] _tips;
    public Texture2D[] bgTextures;
    public Color[] bgColors;
    public float timer;
    public bool load, firstTime;
    public IntroPage intro;

    [System.Serializable]
    public struct Tips
    {
        public Sprite _tipsImage;
        public string _tips;
    }

    void Start() {
        // The width takes the current rect height; a y sizeDelta of zero makes the height match
        // the anchor span.
        background.rectTransform.sizeDelta = new Vector2(background.rectTransform.rect.height, 0);
        background.texture = bgTextures[Random.Range(0, bgTextures.Length)];
        Color color = bgColors[Random.Range(0, bgColors.Length)];
        background.color = fillSlide.color = color;
    }

    void Update() {
        
        // The background scrolls diagonally by one unit every ten seconds, tiled 8x8, and fillBg
        // scrolls left by one unit per second, tiled 16x1.
        background.uvRect = new Rect(Vector2.one * (Time.time / 10f), Vector2.one * 8f);
        fillBg.uvRect = new Rect(Vector2.left * Time.time, new Vector2(16, 1));
        timer += Time.deltaTime;
        // Nothing below runs for the first two seconds. After that, the else branch starts loading
        // once and sets load, so loading never starts twice.
        if(timer > 2) {
            if(load) {
                loadingText.color = Color.Lerp(loadingText.color, Color.white, Time.deltaTime * 15f);

                // Unity's async progress stops at 0.9 while activation is held, so this is the
                // ready state. LoadOldScene leaves activation on, so a saved game never reaches it
                // and activates by itself.
                if(async.progress >= 0.9f && !async.allowSceneActivation) {
                    loadingBar.alpha = Mathf.Lerp(loadingBar.alpha, 0f, Time.deltaTime * 15f);
                    loadingSlider.value = 1f;
                    fillBg.color = Color.Lerp(fillBg.color, Color.clear, Time.deltaTime * 15f);
                    loadingText.text = "Tap to continue...";
                    if(Input.GetMouseButtonDown(0)) {
                        async.allowSceneActivation = true;
                    }
                } else {
                    loadingBar.alpha = Mathf.Lerp(loadingBar.alpha, 1f, Time.deltaTime * 15f);
                }
            } else {
                if(File.Exists(Application.persistentDataPath + "/savedGames.gd")) {
                    RandomTip();
                    LoadGame();
                    load = true;
                } else {
                    intro.Active();
                    LoadGame();
                    load = true;
                }
            }
        }
    }

    public void RandomTip()
    {
        int ran = Random.Range(0, _tips.Length);
        _tipsDescription.text = _tips[ran]._tips;

        if (_tips[ran]._tipsImage != null)
        {
            _tipsSprite.sprite = _tips[ran]._tipsImage;
        } else
        {
            _tipsSprite.enabled = false;
        }
        _tipsAnim.SetTrigger("Reveal");
    }

    public void LoadGame() {
        if(File.Exists(Application.persistentDataPath + "/savedGames.gd")) {
            StartCoroutine(LoadOldScene(SceneName));
        } else {
            StartCoroutine(LoadNewScene());
        }
    }

    IEnumerator LoadNewScene() {
        async = SceneManager.LoadSceneAsync("OpeningCinematic");
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        async.allowSceneActivation = false;

        while(async.isDone == false) {
            // The slider follows progress only below 0.9; Update sets it to 1 in the ready state.
            if(async.progress < 0.9f) {
                loadingSlider.value = async.progress;
            }
            yield return null;
        }
    }

    IEnumerator LoadOldScene(string sceneName) {
        async = SceneManager.LoadSceneAsync(sceneName);
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        
        while(async.isDone == false) {
            if(async.progress < 0.9f) {
                loadingSlider.value = async.progress;
            }
            yield return null;
        }
        
    }
}
