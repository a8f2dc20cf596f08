/*
 * Builds a shareable image for a gacha toy or a diary entry and opens the device share sheet. Each
 * coroutine fills its panel on a dedicated canvas and turns on shareCam. It then waits for the
 * frame to finish so the camera has drawn into shareTex, saves those pixels as a PNG and shares
 * it, then turns the camera and canvas off again. sharePending links the share to
 * OnApplicationFocus, which rewards carrots when the app regains focus afterwards.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ShareManager : MonoBehaviour
{
	public Camera shareCam;
	public RenderTexture shareTex;
	public GameObject gachaShare;
	public GameObject diaryShare;
	public Text gachaText;
	public Text gachaDescText;
	public Image gachaImage;
	public Image diaryImage;
	public Text diaryTitle;
	public Text diaryDesc;

	public bool sharePending = false;
	public Canvas shareCanvas;

	public IEnumerator ShareGacha (GachaponManager.GachaItem gachaItem)
	{
		// Deletes any image left at this path by an earlier share before capturing a new one.
		string sharePath = Path.Combine(Application.persistentDataPath, "share.png");
		if (File.Exists(sharePath))
			File.Delete(sharePath);
		
		shareCam.enabled = true;
		shareCanvas.gameObject.SetActive(true);

		gachaShare.SetActive(true);

		diaryShare.SetActive(false);

		gachaImage.sprite = gachaItem.art;
		gachaText.text = gachaItem.name;
		gachaDescText.text = gachaItem.description;


		// Waiting until the end of the frame lets shareCam render the newly filled panel into
		// shareTex before it is read.
		yield return new WaitForEndOfFrame();

		Texture2D tex = new Texture2D(shareTex.width, shareTex.height);
		// ReadPixels copies from whichever RenderTexture is active, so shareTex is made active
		// first; Apply then uploads the copied pixels.
		RenderTexture.active = shareTex;
		tex.ReadPixels(new Rect (0, 0, shareTex.width, shareTex.height), 0, 0);
		tex.Apply();


		string filePath = CastleTools.SaveTexture(tex, "share.png");
		// The temporary texture is no longer needed once it has been written to disk.
		Destroy(tex);

		sharePending = true;

		new NativeShare().AddFile(filePath, null).SetSubject("New Toy!").SetText(gachaItem.description + " #tsukiadventure @RensaVia https://play.google.com/store/apps/details?id=com.rensavia.tsuki").Share();
		
		yield return new WaitForEndOfFrame();

		
		shareCanvas.gameObject.SetActive(false);
		shareCam.enabled = false;

	}

	public IEnumerator ShareDiary (DiaryPage.Diary diary)
	{
		string sharePath = Path.Combine(Application.persistentDataPath, "share.png");
		if (File.Exists(sharePath))
			File.Delete(sharePath);
		
		shareCam.enabled = true;
		shareCanvas.gameObject.SetActive(true);

		gachaShare.SetActive(false);

		diaryShare.SetActive(true);

		diaryImage.sprite = diary._photo;
		diaryTitle.text = diary._title;
		diaryDesc.text = diary._description;

		yield return new WaitForEndOfFrame();

		Texture2D tex = new Texture2D(shareTex.width, shareTex.height);
		RenderTexture.active = shareTex;
		tex.ReadPixels(new Rect (0, 0, shareTex.width, shareTex.height), 0, 0);
		tex.Apply();


		string filePath = CastleTools.SaveTexture(tex, "share.png");
		Destroy(tex);

		
		sharePending = true;
		new NativeShare().AddFile(filePath, null).SetSubject("New Diary Entry!").SetText(diary._title + " #tsukiadventure @RensaVia https://play.google.com/store/apps/details?id=com.rensavia.tsuki").Share();

		yield return new WaitForEndOfFrame();

		
		shareCanvas.gameObject.SetActive(false);
		shareCam.enabled = false;

	}

	void OnApplicationFocus (bool focus)
	{
		// Only a focus gain after a share pays out. Clearing the flag limits this to one reward of
		// 5 carrots per share, spawned one unit in front of the main camera.
		if (focus && sharePending)
		{
			GameManager.instance.SpawnCarrots(5, Camera.main.transform.position + Vector3.forward);
			sharePending = false;
		}
	}

}
