using UnityEngine;

/// <summary>
/// One entry of a spawn list (CamSpawnSrc, MestreSrc): the enemy, its wave and the delay after
/// that wave begins.
/// </summary>
[System.Serializable]
public class SpawnSrc {
	public GameObject inimigo;
	public float tempo;
	public int orda;
}
