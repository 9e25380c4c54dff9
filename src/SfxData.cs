/*
 * Maps each sound effect enum member to a slash-separated path with no file extension under
 * "Sfx/". General sounds sit directly in Sfx, horse sounds in Sfx/Horse, and fight sounds under
 * Sfx/Luta, mostly in subfolders. SfxPath is the only method and reads no state, so every instance
 * gives the same result.
 */
using UnityEngine;

/// <summary>
/// Plain class, not a MonoBehaviour, so it can be created with new.
/// </summary>
public class SfxData {

	/// <summary>
	/// Members take ints 0 to 78 in declaration order, Armadilha 0 and Tonto 78, so inserting one
	/// shifts every later value wherever these ints are kept.
	/// </summary>
	public enum TSFX_File
	{
		/// <summary>
		/// Members from Armadilha to You_are_dead_1 map straight into Sfx.
		/// </summary>
		Armadilha,
		Coin_c_01,
		Coin_c_02,
		Coin_c_03,
		Die_01,
		Doze,
		Erro,
		Estas_Muerto,
		Gatling,
		Go,
		HaHaHa,
		HaHaHa2,
		Health,
		Indio,
		Indio2,
		Item,
		Menu,
		Mudar,
		Over,
		Pavio,
		PegarItem,
		Pistola,
		Ready,
		ReadyGo,
		Rifle,
		Special,
		Type,
		Whistle,
		Yeah,
		Yeehaa,
		You_are_dead_1,
		/// <summary>
		/// The three cavalo members map into Sfx/Horse rather than Sfx.
		/// </summary>
		cavalo_2feet,
		cavalo_gallop,
		cavalo_trot,
		/// <summary>
		/// From Block on, every member maps under Sfx/Luta.
		/// </summary>
		Block,
		Chute1,
		Chute2,
		Chute3,
		Chute4,
		Chute5,
		Dor1,
		Dor2,
		Dor3,
		Dor4,
		Dor5,
		Forca_A,
		Forca_B,
		/// <summary>
		/// HammP1 to HammP3 share the Forca folder with Forca_A and Forca_B.
		/// </summary>
		HammP1,
		HammP2,
		HammP3,
		Golpe1,
		Golpe2,
		Golpe3,
		Golpe4,
		Golpe5,
		/// <summary>
		/// Morte members live in the plural Mortes folder, and the Susto members and Tonto in
		/// Sustos.
		/// </summary>
		Morte1,
		Morte2,
		Morte3,
		Morte4,
		Morte5,
		Pancada1,
		Pancada2,
		Pancada3,
		Pancada4,
		Passos1,
		Passos2,
		Passos3,
		Passos4,
		Passos5,
		Soco1,
		Soco2,
		Soco3,
		Soco4,
		Soco5,
		Susto1,
		Susto2,
		Susto3,
		Susto4,
		Tonto,
	}

	/// <summary>
	/// Returns the path for sfx_file, or string.Empty for a value with no case, such as an int
	/// outside 0 to 78 cast to TSFX_File; every declared member has a case.
	/// </summary>
	public string SfxPath (TSFX_File sfx_file) {
		// Stays empty when no case matches.
		string retval = string.Empty;

		switch (sfx_file) {
		// Every path ends with the member's exact name; only the folders before it vary.
		case TSFX_File.Armadilha:
			retval = "Sfx/Armadilha";
			break;
		case TSFX_File.Coin_c_01:
			retval = "Sfx/Coin_c_01";
			break;
		case TSFX_File.Coin_c_02:
			retval = "Sfx/Coin_c_02";
			break;
		case TSFX_File.Coin_c_03:
			retval = "Sfx/Coin_c_03";
			break;
		case TSFX_File.Die_01:
			retval = "Sfx/Die_01";
			break;
		case TSFX_File.Doze:
			retval = "Sfx/Doze";
			break;
		case TSFX_File.Erro:
			retval = "Sfx/Erro";
			break;
		case TSFX_File.Estas_Muerto:
			retval = "Sfx/Estas_Muerto";
			break;
		case TSFX_File.Gatling:
			retval = "Sfx/Gatling";
			break;
		case TSFX_File.Go:
			retval = "Sfx/Go";
			break;
		case TSFX_File.HaHaHa:
			retval = "Sfx/HaHaHa";
			break;
		case TSFX_File.HaHaHa2:
			retval = "Sfx/HaHaHa2";
			break;
		case TSFX_File.Health:
			retval = "Sfx/Health";
			break;
		case TSFX_File.Indio:
			retval = "Sfx/Indio";
			break;
		case TSFX_File.Indio2:
			retval = "Sfx/Indio2";
			break;
		case TSFX_File.Item:
			retval = "Sfx/Item";
			break;
		case TSFX_File.Menu:
			retval = "Sfx/Menu";
			break;
		case TSFX_File.Mudar:
			retval = "Sfx/Mudar";
			break;
		case TSFX_File.Over:
			retval = "Sfx/Over";
			break;
		case TSFX_File.Pavio:
			retval = "Sfx/Pavio";
			break;
		case TSFX_File.PegarItem:
			retval = "Sfx/PegarItem";
			break;
		case TSFX_File.Pistola:
			retval = "Sfx/Pistola";
			break;
		case TSFX_File.Ready:
			retval = "Sfx/Ready";
			break;
		case TSFX_File.ReadyGo:
			retval = "Sfx/ReadyGo";
			break;
		case TSFX_File.Rifle:
			retval = "Sfx/Rifle";
			break;
		case TSFX_File.Special:
			retval = "Sfx/Special";
			break;
		case TSFX_File.Type:
			retval = "Sfx/Type";
			break;
		case TSFX_File.Whistle:
			retval = "Sfx/Whistle";
			break;
		case TSFX_File.Yeah:
			retval = "Sfx/Yeah";
			break;
		case TSFX_File.Yeehaa:
			retval = "Sfx/Yeehaa";
			break;
		case TSFX_File.You_are_dead_1:
			retval = "Sfx/You_are_dead_1";
			break;

		// Example: cavalo_gallop gives "Sfx/Horse/cavalo_gallop".
		case TSFX_File.cavalo_2feet:
			retval = "Sfx/Horse/cavalo_2feet";
			break;
		case TSFX_File.cavalo_gallop:
			retval = "Sfx/Horse/cavalo_gallop";
			break;
		case TSFX_File.cavalo_trot:
			retval = "Sfx/Horse/cavalo_trot";
			break;
		// Block is the only fight sound directly in Sfx/Luta; the rest add a subfolder.
		case TSFX_File.Block:
			retval = "Sfx/Luta/Block";
			break;
		// Example: Chute3 gives "Sfx/Luta/Chute/Chute3".
		case TSFX_File.Chute1:
			retval = "Sfx/Luta/Chute/Chute1";
			break;
		case TSFX_File.Chute2:
			retval = "Sfx/Luta/Chute/Chute2";
			break;
		case TSFX_File.Chute3:
			retval = "Sfx/Luta/Chute/Chute3";
			break;
		case TSFX_File.Chute4:
			retval = "Sfx/Luta/Chute/Chute4";
			break;
		case TSFX_File.Chute5:
			retval = "Sfx/Luta/Chute/Chute5";
			break;
		case TSFX_File.Dor1:
			retval = "Sfx/Luta/Dor/Dor1";
			break;
		case TSFX_File.Dor2:
			retval = "Sfx/Luta/Dor/Dor2";
			break;
		case TSFX_File.Dor3:
			retval = "Sfx/Luta/Dor/Dor3";
			break;
		case TSFX_File.Dor4:
			retval = "Sfx/Luta/Dor/Dor4";
			break;
		case TSFX_File.Dor5:
			retval = "Sfx/Luta/Dor/Dor5";
			break;
		case TSFX_File.Forca_A:
			retval = "Sfx/Luta/Forca/Forca_A";
			break;
		case TSFX_File.Forca_B:
			retval = "Sfx/Luta/Forca/Forca_B";
			break;
		case TSFX_File.HammP1:
			retval = "Sfx/Luta/Forca/HammP1";
			break;
		case TSFX_File.HammP2:
			retval = "Sfx/Luta/Forca/HammP2";
			break;
		case TSFX_File.HammP3:
			retval = "Sfx/Luta/Forca/HammP3";
			break;
		case TSFX_File.Golpe1:
			retval = "Sfx/Luta/Golpe/Golpe1";
			break;
		case TSFX_File.Golpe2:
			retval = "Sfx/Luta/Golpe/Golpe2";
			break;
		case TSFX_File.Golpe3:
			retval = "Sfx/Luta/Golpe/Golpe3";
			break;
		case TSFX_File.Golpe4:
			retval = "Sfx/Luta/Golpe/Golpe4";
			break;
		case TSFX_File.Golpe5:
			retval = "Sfx/Luta/Golpe/Golpe5";
			break;
		case TSFX_File.Morte1:
			retval = "Sfx/Luta/Mortes/Morte1";
			break;
		case TSFX_File.Morte2:
			retval = "Sfx/Luta/Mortes/Morte2";
			break;
		case TSFX_File.Morte3:
			retval = "Sfx/Luta/Mortes/Morte3";
			break;
		case TSFX_File.Morte4:
			retval = "Sfx/Luta/Mortes/Morte4";
			break;
		case TSFX_File.Morte5:
			retval = "Sfx/Luta/Mortes/Morte5";
			break;
		// Pancada has four members where most fight groups have five.
		case TSFX_File.Pancada1:
			retval = "Sfx/Luta/Pancada/Pancada1";
			break;
		case TSFX_File.Pancada2:
			retval = "Sfx/Luta/Pancada/Pancada2";
			break;
		case TSFX_File.Pancada3:
			retval = "Sfx/Luta/Pancada/Pancada3";
			break;
		case TSFX_File.Pancada4:
			retval = "Sfx/Luta/Pancada/Pancada4";
			break;
		case TSFX_File.Passos1:
			retval = "Sfx/Luta/Passos/Passos1";
			break;
		case TSFX_File.Passos2:
			retval = "Sfx/Luta/Passos/Passos2";
			break;
		case TSFX_File.Passos3:
			retval = "Sfx/Luta/Passos/Passos3";
			break;
		case TSFX_File.Passos4:
			retval = "Sfx/Luta/Passos/Passos4";
			break;
		case TSFX_File.Passos5:
			retval = "Sfx/Luta/Passos/Passos5";
			break;
		case TSFX_File.Soco1:
			retval = "Sfx/Luta/Soco/Soco1";
			break;
		case TSFX_File.Soco2:
			retval = "Sfx/Luta/Soco/Soco2";
			break;
		case TSFX_File.Soco3:
			retval = "Sfx/Luta/Soco/Soco3";
			break;
		case TSFX_File.Soco4:
			retval = "Sfx/Luta/Soco/Soco4";
			break;
		case TSFX_File.Soco5:
			retval = "Sfx/Luta/Soco/Soco5";
			break;
		case TSFX_File.Susto1:
			retval = "Sfx/Luta/Sustos/Susto1";
			break;
		case TSFX_File.Susto2:
			retval = "Sfx/Luta/Sustos/Susto2";
			break;
		case TSFX_File.Susto3:
			retval = "Sfx/Luta/Sustos/Susto3";
			break;
		case TSFX_File.Susto4:
			retval = "Sfx/Luta/Sustos/Susto4";
			break;
		case TSFX_File.Tonto:
			retval = "Sfx/Luta/Sustos/Tonto";
			break;




		}
		// A value with no matching case reaches here with retval still empty.
		return retval;
	}
}
