/// <summary>
/// Ids of the main background music (Memory.MainBGM_Play_ID): the same 0 / 5 that the garden and
/// title pick by day and night.
/// </summary>
public enum BGM_MAIN
{
	HOUSE_NORMAL = 0,
	HOUSE_NIGHT = 5,
}
