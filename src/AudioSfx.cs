/*
 * Plays sound effects driven by the player's Animator. Two seconds after Start it finds
 * PlayerA(Clone), then about once a frame compares each SfxStruct's parameter with its value. On a
 * match it loads the clip through SfxData and plays it on a new temporary AudioSource. The playing
 * string holds "#parameter" tokens while a clip is pending or sounding, so that parameter does not
 * start again until its token is removed.
 */
using UnityEngine;
using System;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;

public class AudioSfx : MonoBehaviour {
	public AudioMixerGroup output;
	public bool mute;
	public bool bypassEffects;
	public bool bypassListenerEffects;
	public bool bypassReverbZones;
	public bool playOnAwake;
	[Range(0, 256)]public int priority =128;
	[Range(0f, 1.1f)]public float reverbZoneMix = 1f;
	[Range(0f, 1f)]public float stereoPan;
	[Range(0f, 1f)]public float spatialBlend=0;
	private GameSrc game;

	[Header("Play SFX Animator Based")]
	[Space]
	public bool autoget;
	private SfxData sfxdata = new SfxData();
	public Animator animator;
	public SfxStruct[] sfx;
	private string playing = string.Empty;


	public enum TMode {Continuos,Once,Change}
	public enum TVarTipo {Bool,Integer,Float,Trigger}

	
	void Start ()
	{
		StartCoroutine(Monitor());	
	}

	void OnEnable()
	{
	}

	IEnumerator Monitor()
	{
		yield return new WaitForSeconds(2);
		animator = GameObject.Find("PlayerA(Clone)").GetComponent<Animator>();
		while(gameObject.activeSelf)
		{
			foreach(SfxStruct sstr in sfx){

				// value is parsed on every check, so it must be text that bool.Parse, int.Parse or
				// float.Parse accepts, such as "true" or "3"; Float entries match only on exact
				// equality.
				if(sstr.type==TVarTipo.Bool && animator.GetBool(sstr.parameter)==bool.Parse(sstr.value) && !(playing.Contains("#"+sstr.parameter)))
				{
					playing+= "#"+sstr.parameter;
					StartCoroutine(PlaySFX(sstr));
				}

				if(sstr.type==TVarTipo.Integer && animator.GetInteger(sstr.parameter)==int.Parse(sstr.value) && !(playing.Contains("#"+sstr.parameter)))
				{
					playing+= "#"+sstr.parameter;
					StartCoroutine(PlaySFX(sstr));
				}

				if(sstr.type==TVarTipo.Float && animator.GetFloat(sstr.parameter)==float.Parse(sstr.value) && !(playing.Contains("#"+sstr.parameter)))
				{
					playing+= "#"+sstr.parameter;
					StartCoroutine(PlaySFX(sstr));
				}

				if(sstr.type==TVarTipo.Trigger && animator.GetBool(sstr.parameter) && !(playing.Contains("#"+sstr.parameter)))
				{
					playing+= "#"+sstr.parameter;
					StartCoroutine(PlaySFX(sstr));
				}
			}
			// Waiting Time.deltaTime is roughly one frame per pass.
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}

	IEnumerator PlaySFX(SfxStruct sstr)
	{
		// The token is removed after the clip's length, or right after the delay if no clip loads.
		// The object is destroyed length + 0.3 s after that; for example, a 1 s clip started at 0
		// s frees its parameter at 1 s and is destroyed at 2.3 s, which also ends a looping clip.
		yield return new WaitForSeconds(sstr.delay);
		AudioClip clp = Resources.Load<AudioClip>(sfxdata.SfxPath(sstr.sfx));
		if(clp!=null){
			GameObject g_aud = new GameObject();
			g_aud.name = "SfxAuto";
			AudioSource aud = g_aud.AddComponent<AudioSource>();
			aud.GetComponent<AudioSource>().clip = clp; 
			aud.volume = sstr.volume;
			aud.pitch = sstr.pitch;
			aud.loop = sstr.loop;
			aud.outputAudioMixerGroup = output;
			aud.GetComponent<AudioSource>().Play();
			yield return new WaitForSeconds(clp.length);			
			Destroy(g_aud,clp.length+0.3f);
		}
		playing = playing.Replace("#"+sstr.parameter,string.Empty);
	}

	void LoadSFX()
	{
	}

	void Plr()
	{
	}

	
	void Update ()
	{
	}
}
