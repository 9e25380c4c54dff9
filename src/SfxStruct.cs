/// <summary>
/// One sound of AudioSfx: played when the animator parameter of the given type holds value, after
/// delay, with the clip's volume, pitch and loop.
/// </summary>
[System.Serializable]
public struct SfxStruct {
	public AudioSfx.TVarTipo type;
	public string parameter;
	public string value;
	public float delay;
	public SfxData.TSFX_File sfx;
	public float volume;
	public float pitch;
	public bool loop;
}
