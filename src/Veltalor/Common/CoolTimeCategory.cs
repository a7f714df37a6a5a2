namespace Veltalor.Common
{
	/// <summary>
	/// "key_category" of ajax_ChangeCoolTimeInfo_v2, the server's GlobalConsts.ChangeCoolTimeKeyCategoryType:
	/// planting an owned seed only sets the pot's item id; a random seed is paid for and brings its
	/// own grow time.
	/// </summary>
	public enum CoolTimeCategory
	{
		Seed = (int)GlobalConsts.ChangeCoolTimeKeyCategoryType.ITEM_ID_ONLY,
		Seed_Random = (int)GlobalConsts.ChangeCoolTimeKeyCategoryType.EXPIRE_TIME,
	}
}
