/// <summary>
/// What a purchase takes or gives (PurchaseInfo): 0 none, the user data indexes (1 money, 2 star,
/// see GlobalConsts.ItemType_1_ItemNumber), or an item kept in the shop item list.
/// </summary>
public enum ItemType
{
	// The watering can: shop item 140 (Memory.WateringPotSlotID).
	WATERINGCAN = (int)GlobalConsts.ItemType_2_ItemNumber.Watering,
}
