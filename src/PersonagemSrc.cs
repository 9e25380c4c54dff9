/*
 * Holds shared character data and flashes a damage tint on registered renderers. Callers register
 * renderers with AddRender. Cor then puts the cor material into slot 1 of each registered
 * renderer, and SemCor clears that slot 0.1 s later through Invoke.
 */
using System.Collections.Generic;
using UnityEngine;

// classe base para todos personagens
public class PersonagemSrc : MonoBehaviour {
	[Header("Classe PersonagemSrc")]
	public PersonagemSrc.TState state;

	public enum TTipos { PLAYER, INI_A, INI_B, INI_C, INI_D, MST_A };
	public enum TArmas { Hands, Foots, Knife, Bottle, Saber, Wood, Axe, Fork, Shovel, Pick, Pistol, Rifle, Shotgun, Trap, Dynamite, Special, Explosive, Wolf, Snake, Bat, Buffalo };
	public enum TState { NONE, INTRO, START, IDLE, HOVER, APPROACH, ATTACK, SHOOT, REACT, GALLOP, POSIT, LEAVE, WAIT, DIZZY, DIE, LIFTED, ABOARD };
	public PersonagemSrc.TTipos tipo;
	public string nome;
	public Sprite foto;
	public float health;
	public Material cor;
	public GameObject impact;
	public GameObject tr_pistol;
	public GameObject tr_rifle;
	public GameObject tr_doze;
	public List<Sprite> fotos;

	[System.NonSerialized]
	public bool morreu = false;

	protected GameObject model;

	/// <summary>
	/// Filled only by AddRender. Cor and SemCor walk this list.
	/// </summary>
	List<Renderer> renders = new List<Renderer>();

	//
	// AUXILIARES
	//

	// rnd=personagem
	public void AddRender(Renderer rnd) {
		renders.Add (rnd);
	}

	// cor : danos
	public void Cor() {
		foreach (Renderer rnd in renders) {
			// Renderer.materials hands back a copy of the array, so the edited array has to be
			// assigned back for the change to show.
			var materials = rnd.materials;
			// Every registered renderer needs at least two material slots.
			materials [1] = cor;
			rnd.materials = materials;
		}
		Invoke ("SemCor", 0.1f);
	}
	void SemCor() {
		foreach (Renderer rnd in renders) {
			var materials = rnd.materials;
			materials [1] = null;
			rnd.materials = materials;
		}
	}

	// model
	public GameObject GetModel() {
		return model;
	}
}
