/*
 * Death animation numbers passed to Player.Dead beside the 0, 1 and 2 that Player uses itself.
 */
public enum DeadType
{
    Drive = 3,
}
