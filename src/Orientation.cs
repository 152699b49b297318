/// <summary>
/// A player's facing, as the server's codes 1 to 4.
/// </summary>
public enum Orientation
{
    North,
    East,
    South,
    West
}
