/*
 * Drives a download-progress panel through a PlayMakerFSM: ShowPanel stores a callback and fires
 * "show", OnCompleteShowProgressPanel runs that stored callback when invoked, and ClosePanel fires
 * "hide".
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Comp_DownloadProgress : MonoBehaviour {

	public delegate void delegate_ResultHandler();
	private delegate_ResultHandler m_ResultHandler;

    public PlayMakerFSM FSMPanel;
	public GameObject ProgressUI;
	public GameObject WaitAnimation;

	public Text Text_ProgressState;
	public Text Text_FilePersent;
	public Slider Slider_DownloadStateFile;
	public Text Text_TotalPersent;
	public Text Text_TotalProgress;
	public Slider Slider_DownloadStateTotal;
	
	public void ShowPanel( delegate_ResultHandler a_ResultHandler )
	{
		m_ResultHandler = a_ResultHandler;
        FSMPanel.Fsm.Event("show");
    }

    void OnCompleteShowProgressPanel()
	{
		m_ResultHandler();
    }

	public void ClosePanel()
	{
        FSMPanel.Fsm.Event("hide");
	}	
}
