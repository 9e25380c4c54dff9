/*
 * Starts a full-screen image fully opaque; FadeIn and FadeOut cross-fade its alpha to 1 or 0 over
 * 1.5 s of scaled time, so a zero timeScale halts them.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeSrc : MonoBehaviour
{
	public Image fd_screen;

	void Start ()
	{
		fd_screen.canvasRenderer.SetAlpha (1);
		fd_screen.gameObject.SetActive (true);
	}

	public void FadeIn ()
	{
		fd_screen.CrossFadeAlpha (1f, 1.5f, false);
	}

	public void FadeOut ()
	{
		fd_screen.CrossFadeAlpha (0f, 1.5f, false);
	}


}
