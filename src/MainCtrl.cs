/// <summary>
/// Window types for Main_Control.Alert / MsgBox (see alertWin.CloseWin).
/// </summary>
public class MainCtrl
{
	public static class WindowResult
	{
		// Closing the window does nothing more.
		public const int NONE = 0;
	}
}
