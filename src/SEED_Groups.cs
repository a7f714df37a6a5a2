/// <summary>
/// Seed groups (the "group" column of the seed and mandrake tables).
/// </summary>
public enum SEED
{
	// The Halloween seed group: the last group offered in review mode, the same limit as
	// Memory.ReviewGroupLimit.
	HALLOWEEN = 20,
}
