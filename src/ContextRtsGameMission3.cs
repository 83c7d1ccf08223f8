/// <summary>
/// A context with a parent link that answers GAME_MSG messages with an untyped result.
/// </summary>
public interface ContextRtsGameMission3
{
    ContextRtsGameMission3Parent contextParent { get; set; }
    object ProcessMsg(RtsGameMission3.GAME_MSG msg, params object[] param);
}
