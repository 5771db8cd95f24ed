/// <summary>
/// Event kinds numbered 0 to 5, from E_None through E_end.
/// </summary>
public enum EventJsonWWW
{
	E_None,
	E_InitToScene,
	E_SendAction,
	E_SendPlayerTurnStart,
	E_ExitPlayer,
	E_end
}
