/// <summary>
/// Direction the follow camera may move along x: FREE both ways, LEFT or RIGHT only that way,
/// CLAMP not at all. The lower-cased names match the walls block_left and block_right.
/// </summary>
public enum TDirecX { FREE, LEFT, RIGHT, CLAMP };
