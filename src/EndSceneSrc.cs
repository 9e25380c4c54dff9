/*
 * Plays the end credits. Awake hides the sun and makes every image and text transparent, Start may
 * start the music, and one coroutine fades the elements in and out on a fixed timetable. It then
 * loads the Menu scene about 41.5 seconds in.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndSceneSrc : MonoBehaviour
{
	public Image sun;
	public Image cowboy;
	public Image logo;
	public Text congrats;
	public Text tmessage;
	public Text tdeveloped;
	public Text texecutive;
	public Text thanksto;
	public Text thankyou;

	float _vol;
	bool _down;

	private void Awake()
	{
		sun.gameObject.SetActive(false);
		// A zero duration applies alpha 0 at once, so nothing shows before the timeline fades it
		// in.
		cowboy.CrossFadeAlpha(0, 0, true);
		congrats.CrossFadeAlpha(0, 0, true);
		logo.CrossFadeAlpha(0, 0, true);
		tmessage.CrossFadeAlpha(0, 0, true);
		tdeveloped.CrossFadeAlpha(0, 0, true);
		texecutive.CrossFadeAlpha(0, 0, true);
		thanksto.CrossFadeAlpha(0, 0, true);
		thankyou.CrossFadeAlpha(0, 0, true);
	}

	private void Start()
	{
		_vol = GetComponent<AudioSource>().volume;
		// Music plays only when both the music and the all-sound preferences are zero, and a
		// missing key reads as zero, so it plays by default.
		if (PlayerPrefs.GetInt("OFF_MUSIC") == 0 && PlayerPrefs.GetInt("OFF_ALL") == 0) GetComponent<AudioSource>().Play();
		StartCoroutine(FirstOn());
	}

	private void Update()
	{
		// Each frame moves volume toward zero by 0.2 times the frame time; at 60 fps that is about
		// 0.33 percent a frame, roughly 18 percent a second.
		if (_down) GetComponent<AudioSource>().volume = Mathf.Lerp(GetComponent<AudioSource>().volume, 0, 0.2f * Time.deltaTime);
	}

	IEnumerator FirstOn()
	{
		yield return new WaitForSeconds(0.3f);
		sun.gameObject.SetActive(true);

		yield return new WaitForSeconds(0.7f);
		cowboy.CrossFadeAlpha(1, 1, false);

		yield return new WaitForSeconds(2.5f);
		congrats.CrossFadeAlpha(1, 1, true);

		yield return new WaitForSeconds(4.5f);
		tmessage.CrossFadeAlpha(1, 1, true);

		yield return new WaitForSeconds(5f);
		cowboy.CrossFadeAlpha(0, 1, false);
		congrats.CrossFadeAlpha(0, 1, true);
		tmessage.CrossFadeAlpha(0, 1, true);

		yield return new WaitForSeconds(2.3f);
		tdeveloped.CrossFadeAlpha(1, 1, true);
		yield return new WaitForSeconds(2.5f);
		tdeveloped.CrossFadeAlpha(0, 1, true);
		yield return new WaitForSeconds(2.3f);
		texecutive.CrossFadeAlpha(1, 1, true);
		yield return new WaitForSeconds(2.5f);
		texecutive.CrossFadeAlpha(0, 1, true);
		yield return new WaitForSeconds(2.3f);
		thanksto.CrossFadeAlpha(1, 1, true);
		yield return new WaitForSeconds(4.5f);
		thanksto.CrossFadeAlpha(0, 1, true);

		// The music fade starts here, 29.4 seconds into the timeline.
		_down = true;
		yield return new WaitForSeconds(2f);
		logo.CrossFadeAlpha(1, 1, true);

		yield return new WaitForSeconds(3f);
		thankyou.CrossFadeAlpha(1, 1, true);

		yield return new WaitForSeconds(7.1f);

		SceneManager.LoadScene("Menu");
    }
}
