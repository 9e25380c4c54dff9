/*
 * Maps a character type and a weapon name to a damage value. Each call builds a name-to-index
 * dictionary for the type's table, turns the weapon string into an integer with TryGetValue, and
 * then a switch on that integer picks the damage. Nothing is stored between calls, so the result
 * depends only on the two arguments. There are two tables. INI_A and PLAYER share one, and MST_A
 * uses the other. They use the same weapon names but differ in some values and in the animal
 * entries.
 */
using System.Collections.Generic;

using static PersonagemSrc;



/// <summary>
/// Has no fields, so every instance returns the same damage for the same arguments.
/// </summary>
public class DanosSrc
{

    /// <summary>
    /// Returns 0 for a null or unknown weapon name and for any type other than PLAYER, INI_A and
    /// MST_A. PLAYER shares the INI_A table, which holds the keys only a player is hurt by.
    /// Names must match the TArmas member names exactly, since the lookup uses the default
    /// case-sensitive comparer.
    /// </summary>
    public float Danos(TTipos tipo, string arma)
    {
        // d is only assigned inside a matching case, so it stays 0 for an unhandled type, an
        // unknown name or a null name.
        float d = 0;

        switch (tipo)
        {

            // INIGO

            case TTipos.INI_A: case TTipos.PLAYER:

                // The null check must come before the lookup, because Dictionary.TryGetValue
                // throws ArgumentNullException for a null key.
                if (arma == null) return d;

                // This dictionary is rebuilt on every call, and its capacity of 22 equals its
                // entry count. Each key comes from nameof, so it is the member's identifier text.
                // Renaming a TArmas member changes the key, and callers passing the old name as a
                // literal string then get 0. Adding a weapon needs both an entry here and a
                // matching case below. An entry with no case leaves d at 0.
                Dictionary<string, int> mapping = new Dictionary<string, int>(22)
                {
                    { string.Empty, 0},
                    { nameof(TArmas.Hands), 1},
                    { nameof(TArmas.Foots), 2},
                    { nameof(TArmas.Knife), 3},
                    { nameof(TArmas.Bottle), 4},
                    { nameof(TArmas.Saber), 5},
                    { nameof(TArmas.Wood), 6},
                    { nameof(TArmas.Axe), 7},
                    { nameof(TArmas.Fork), 8},
                    { nameof(TArmas.Shovel), 9},
                    { nameof(TArmas.Pick), 10},
                    { nameof(TArmas.Pistol), 11},
                    { nameof(TArmas.Rifle), 12},
                    { nameof(TArmas.Shotgun), 13},
                    { nameof(TArmas.Trap), 14},
                    { nameof(TArmas.Dynamite), 15},
                    { nameof(TArmas.Special), 16},
                    { nameof(TArmas.Explosive), 17},
                    { nameof(TArmas.Wolf), 18},
                    { nameof(TArmas.Snake), 19},
                    { nameof(TArmas.Bat), 20},
                    { nameof(TArmas.Buffalo), 21}
                };

                // Example: Danos(TTipos.PLAYER, "Rifle") finds key 12 and returns 35. The same
                // name under MST_A returns 50.
                if (mapping.TryGetValue(arma, out var key))
                {
                    switch (key)
                    {
                        // An empty weapon name deals the same 10 as Hands.
                        case 0:
                            // "";
                            d = 10f;
                            break;
                        case 1:
                            // "Hands"
                            d = 10f;
                            break;
                        case 2:
                            // "Foots";
                            d = 12f;
                            break;
                        case 3:
                            // "Knife";
                            d = 15f;
                            break;
                        case 4:
                            // "Bottle";
                            d = 15f;
                            break;
                        case 5:
                            // "Saber";
                            d = 21f;
                            break;
                        case 6:
                            // "Wood";
                            d = 17f;
                            break;
                        case 7:
                            // "Axe";
                            d = 20f;
                            break;
                        case 8:
                            // "Fork";
                            d = 16f;
                            break;
                        case 9:
                            // "Shovel";
                            d = 16f;
                            break;
                        case 10:
                            // "Pick";
                            d = 16f;
                            break;

                        case 11:
                            // "Pistol";
                            d = 25f;
                            break;
                        case 12:
                            // "Rifle";
                            d = 35f;
                            break;
                        case 13:
                            // "Shotgun";
                            d = 45f;
                            break;
                        case 14:
                            // "Trap";
                            d = 25f;
                            break;
                        case 15:
                            // "Dynamite";
                            d = 65f;
                            break;
                        case 16:
                            // "Special";
                            d = 100f;
                            break;
                        case 17:
                            // "Explosive";
                            d = 100f;
                            break;

                        // Animal attacks exist only in this table, which PLAYER shares. Under
                        // MST_A they are not keys and deal 0.
                        case 18:
                            // "Wolf";
                            d = 10f;
                            break;
                        case 19:
                            // "Snake";
                            d = 10f;
                            break;
                        case 20:
                            // "Bat";
                            d = 15f;
                            break;

                        case 21:
                            // "Buffalo";
                            d = 100f;
                            break;
                    }
                }

                // This break ends the INI_A/PLAYER case. C# does not let control fall through into
                // the MST_A case.
                break;

            // MOSTER 

            case TTipos.MST_A:

                // This is the same null guard as above, for the same TryGetValue reason.
                if (arma == null) return d;

                // This table has 18 entries, keys 0 to 17, and no animal names. It matches the
                // first table except for Knife 10 instead of 15, Rifle 50 instead of 35, Shotgun
                // 55 instead of 45, and Trap 32 instead of 25.
                Dictionary<string, int> mapping2 = new Dictionary<string, int>(18)
                {
                    { string.Empty, 0},
                    { nameof(TArmas.Hands), 1},
                    { nameof(TArmas.Foots), 2},
                    { nameof(TArmas.Knife), 3},
                    { nameof(TArmas.Bottle), 4},
                    { nameof(TArmas.Saber), 5},
                    { nameof(TArmas.Wood), 6},
                    { nameof(TArmas.Axe), 7},
                    { nameof(TArmas.Fork), 8},
                    { nameof(TArmas.Shovel), 9},
                    { nameof(TArmas.Pick), 10},
                    { nameof(TArmas.Pistol), 11},
                    { nameof(TArmas.Rifle), 12},
                    { nameof(TArmas.Shotgun), 13},
                    { nameof(TArmas.Trap), 14},
                    { nameof(TArmas.Dynamite), 15},
                    { nameof(TArmas.Special), 16},
                    { nameof(TArmas.Explosive), 17}
                };

                // Example: Danos(TTipos.MST_A, "Wolf") finds no key, so the switch is skipped and
                // the result is 0.
                if (mapping2.TryGetValue(arma, out var key2))
                {
                    switch (key2)
                    {
                        case 0:
                            // "";
                            d = 10f;
                            break;

                        case 1:
                            // "Hands"
                            d = 10f;
                            break;
                        case 2:
                            // "Foots";
                            d = 12f;
                            break;
                        // Knife is weaker here than in the INI_A table (10 against 15).
                        case 3:
                            // "Knife";
                            d = 10f;
                            break;
                        case 4:
                            // "Bottle";
                            d = 15f;
                            break;
                        case 5:
                            // "Saber";
                            d = 21f;
                            break;
                        case 6:
                            // "Wood";
                            d = 17f;
                            break;
                        case 7:
                            // "Axe";
                            d = 20f;
                            break;
                        case 8:
                            // "Fork";
                            d = 16f;
                            break;
                        case 9:
                            // "Shovel";
                            d = 16f;
                            break;
                        case 10:
                            // "Pick";
                            d = 16f;
                            break;

                        case 11:
                            // "Pistol";
                            d = 25f;
                            break;
                        // Rifle, Shotgun and Trap deal more under MST_A than under INI_A or
                        // PLAYER.
                        case 12:
                            // "Rifle";
                            d = 50f;
                            break;
                        case 13:
                            // "Shotgun";
                            d = 55f;
                            break;
                        case 14:
                            // "Trap";
                            d = 32f;
                            break;
                        case 15:
                            // "Dynamite";
                            d = 65f;
                            break;
                        case 16:
                            // "Special";
                            d = 100f;
                            break;
                        case 17:
                            // "Explosive";
                            d = 100f;
                            break;
                    }
                }
                break;

        }

        // This is the single exit for the non-null paths. It returns 0 when nothing matched.
        return d;
    }

}
