/// <summary>
/// Angel settings that the freeplay menu offers, one selector option per value.
/// </summary>
public enum AngelCrosshairDifficulty
{
    Disabled,
    Low,
    Normal,
    Hell,
    Hellish
}
