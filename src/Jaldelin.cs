/// <summary>
/// Alert actions for Main_Control.Alert (see alertWin.CloseWin).
/// </summary>
public class Jaldelin
{
	public enum AlertAction
	{
		// The OK button only closes the alert.
		Ok_Type = 0,
	}
}
