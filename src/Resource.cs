/// <summary>
/// The seven resources, in the order of the server's q0..q6.
/// </summary>
public enum Resource
{
    FOOD,
    LINEMATE,
    DERAUMERE,
    SIBUR,
    MENDIANE,
    PHIRAS,
    THYSTAME
}
