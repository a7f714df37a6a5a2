/// <summary>
/// Account kinds as stored in Memory.Account (int); the values of GlobalConsts.AccountType.
/// </summary>
public static class AccountType
{
	public const int SydeRex = (int)GlobalConsts.AccountType.SYDEREX;
}
