/*
 * Gives HudSrc.Dialog a MestreSrc for speaker portrait and name.
 */
using UnityEngine;

public class InterfaceSrc : MonoBehaviour
{
	[Header ("Interface para MestreSrc")]
	public MestreSrc mestre;
}
