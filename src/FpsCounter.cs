/// <summary>
/// Frames-per-second counter kept by the mission HUD, whose FPS label stays hidden; it is only
/// constructed, so it holds nothing yet.
/// </summary>
public class FpsCounter
{
}
