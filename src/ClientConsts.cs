/// <summary>
/// Keys and kinds used only on the client side.
/// </summary>
public class ClientConsts
{
	// Fields of one notice entry (attributes of the notice list file).
	public enum NoticeData
	{
		Device,
		No,
		File,
		Link,
		ButtonText,
	}

	// Local push notifications; each kind keeps its own pending notification id.
	public enum PushType
	{
		TAMHUM,
		SPRINKLER,
		FLOWER,
		GACHA,
	}

	// Parts of a Google Play receipt handed to Tapjoy's purchase tracking.
	public enum TapjoyTrackIAP
	{
		AOS_skuDetail,
		AOS_purchaseData,
		AOS_dataSignature,
	}
}
