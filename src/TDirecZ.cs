/// <summary>
/// Direction the follow camera may move along z: FREE both ways, UP or DOWN only that way, CLAMP
/// not at all. The lower-cased names match the walls block_up and block_down.
/// </summary>
public enum TDirecZ { FREE, UP, DOWN, CLAMP };
