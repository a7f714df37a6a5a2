using UnityEngine;

/// <summary>
/// 스크린샷 활용
/// </summary>
public class ScreenShotManager : MonoBehaviour
{
	/// <summary>
	/// Only one request is tracked; a second call before the save finishes overwrites these
	/// targets.
	/// </summary>
	GameObject m_ResultObj = null;
	string m_SuccessMethod = null;
	string m_ErrorMethod = null;

	/// <summary>
	/// 스크린샷 찍기
	/// </summary>
	/// <param name="a_ResultTarget">결과처리 오브젝트</param>
	/// <param name="a_SuccessMethod">성공시 호출할 메서드 명칭</param>
	/// <param name="a_ErrorMethod">실패시 호출할 메서드 명칭</param>
	public void SaveScreenShot(GameObject a_ResultTarget, string a_SuccessMethod, string a_ErrorMethod)
	{
		m_ResultObj = a_ResultTarget;

		m_SuccessMethod = a_SuccessMethod;
		m_ErrorMethod = a_ErrorMethod;

		NPBinding.MediaLibrary.SaveScreenshotToGallery(SaveImageToGalleryFinished);
	}

	/// <summary>
	/// 스크린샷 저장완료 리턴
	/// </summary>
	void SaveImageToGalleryFinished(bool _save)
	{
		// The target may be destroyed before the gallery save completes; a destroyed object
		// compares equal to null here.
		if (m_ResultObj != null)
		{
			if (_save)
			{
				// DontRequireReceiver means a misspelled method name fails silently.
				m_ResultObj.SendMessage(m_SuccessMethod, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				m_ResultObj.SendMessage(m_ErrorMethod, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
