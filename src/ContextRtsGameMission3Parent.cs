/// <summary>
/// Extends the child contract, so a parent also has its own contextParent and can sit under another
/// parent.
/// </summary>
public interface ContextRtsGameMission3Parent : ContextRtsGameMission3
{
    /// <summary>
    /// Broadcast msg to child contexts
    /// </summary>
    object BroadcastMsgToAll(RtsGameMission3.GAME_MSG msg, params object[] param);
}
