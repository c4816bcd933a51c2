/// <summary>
/// One achievement that a stats service tracks.
/// </summary>
public class Achievement
{
}
