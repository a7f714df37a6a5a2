/*
 * Runs an asset bundle update through the shared AssetBundle_Downloader singleton and can show its
 * progress on a canvas built from a prefab. AssetDownloadStart stores the result callback and the
 * config file name, then builds the progress panel if a prefab is assigned. The downloader is
 * configured and started only after that panel has finished showing, or straight away when there
 * is no prefab. From then on the downloader calls back into the three progress methods and
 * UpdateState_Observer. Completion reports true to the stored handler; each of the four failure
 * states reports false.
 */
using UnityEngine;
using OwlDataAssetComponent;

public class AssetbundleDownloadControl : MonoBehaviour {
    
    public GameObject ProgressCanvas;
    
    /// <summary>
    /// Component on the instantiated copy of ProgressCanvas; it stays null when no prefab is
    /// assigned.
    /// </summary>
    UI_Comp_DownloadProgress m_ProgressCanvas;

    public delegate void delegate_ResultHandler(bool result);
    /// <summary>
    /// Called with true on Updating_Complete and with false on each handled failure state, with no
    /// null check, so a handler must be supplied to AssetDownloadStart.
    /// </summary>
    delegate_ResultHandler m_ResultHandler;
    
    /// <summary>
    /// These UI references are copied once from the panel so the progress callbacks can write to
    /// them directly; they stay null when no prefab is assigned.
    /// </summary>
    UnityEngine.UI.Text Text_ProgressState;
    UnityEngine.UI.Text Text_FilePersent;
    UnityEngine.UI.Slider Slider_DownloadStateFile;
    UnityEngine.UI.Text Text_TotalPersent;
    UnityEngine.UI.Slider Slider_DownloadStateTotal;
    
    //===================================================assetbundle loading ====================================================
    string m_cfgFileName;

    public void AssetDownloadStart(string a_cfgFileName, delegate_ResultHandler a_ResultHandler, string TotalProgressString = "1/1")
    {
        m_ResultHandler = a_ResultHandler;
        m_cfgFileName = a_cfgFileName;

        if (ProgressCanvas != null)
        {
            m_ProgressCanvas = Instantiate(ProgressCanvas).GetComponent<UI_Comp_DownloadProgress>();
            
            Text_ProgressState = m_ProgressCanvas.Text_ProgressState;
            Text_FilePersent = m_ProgressCanvas.Text_FilePersent;
            Slider_DownloadStateFile = m_ProgressCanvas.Slider_DownloadStateFile;
            Text_TotalPersent = m_ProgressCanvas.Text_TotalPersent;
            Slider_DownloadStateTotal = m_ProgressCanvas.Slider_DownloadStateTotal;

            // Progress bars start at zero scale and are only made visible when the downloader
            // reports the Updating state.
            m_ProgressCanvas.ProgressUI.transform.localScale = new Vector3(0, 0, 0);
            
            // Starting the download is deferred to the panel's show callback, so no progress is
            // written before the panel is up.
            m_ProgressCanvas.ShowPanel(OnCompleteShowProgressPanel);
            
            m_ProgressCanvas.Text_TotalProgress.text = TotalProgressString;
        }
        else
        {
            OnCompleteShowProgressPanel();
        }
    }

    void OnCompleteShowProgressPanel()
    {
        // The platform folder is fixed to Android no matter which platform runs the code.
        string platformName = "Android";

        // Builds "{resource url}/{bundle folder}/Android" as the base path that the downloader
        // combines with m_cfgFileName.
        string url = string.Format("{0}/{1}/{2}", Memory.Instance.serverUrl_Resource, Memory.Instance.AssetBundlesFolder, platformName);
        AssetBundle_Downloader.instance.Set_Paths(url, m_cfgFileName);

        // Callbacks are registered before Start_Update so the first state reports, such as
        // Init_UpdateList, already reach this object.
        AssetBundle_Downloader.instance.Set_ProgressReceiver(progress_CurrentAssetBundle, progress_AllCountAssetBundle, progress_CurrentFileName);
        AssetBundle_Downloader.instance.Set_StateObserver(UpdateState_Observer);
        AssetBundle_Downloader.instance.Start_Update();
    }
    
    void progress_CurrentAssetBundle(float value)
    {
        // Tests the prefab field rather than the instance, because the cached UI fields are only
        // assigned when the prefab exists.
        if (ProgressCanvas == null)
        {
            return;
        }
        
        Slider_DownloadStateFile.value = value;
        // CeilToInt rounds up, so 0.421 shows as 43%, and any nonzero progress shows at least 1%.
        Text_FilePersent.text = string.Format("{0}%", Mathf.CeilToInt(value * 100));
    }

    void progress_AllCountAssetBundle(int totalcount, int count)
    {
        if (ProgressCanvas == null)
        {
            return;
        }

        float value = 0;
        
        // Guards against dividing by zero; Init_UpdateList passes (0, 0), which resets the bar to
        // 0%.
        if (totalcount > 0)
        {
            // The cast makes this a float division, so 3 of 8 gives 0.375, shown as 38%, instead
            // of integer 0.
            value = (float) count / totalcount;
        }
        
        Slider_DownloadStateTotal.value = value;
        Text_TotalPersent.text = string.Format("{0}%", Mathf.CeilToInt(value * 100));
    }
    
    void progress_CurrentFileName(string filename)
    {
        if (ProgressCanvas == null)
        {
            return;
        }

        // Only the text before the first dot is shown, so "ui_common.unity3d" displays as
        // "ui_common"; a name without a dot is shown whole.
        string[] temp = filename.Split('.');
        Text_ProgressState.text = temp[0];
    }
    
    void UpdateState_Observer(AssetBundle_Downloader.UPDATE_STATE CurrentState, string message = "")
    {
        switch (CurrentState)
        {
            case AssetBundle_Downloader.UPDATE_STATE.Init_UpdateList:
                // Resets both bars and sets the status text while the downloader builds its update
                // list.
                progress_CurrentAssetBundle(0);
                progress_AllCountAssetBundle(0, 0);
                progress_CurrentFileName("Check Update");
                
                break;

            case AssetBundle_Downloader.UPDATE_STATE.Updating:
                if (ProgressCanvas != null)
                {
                    // Shows the progress bars and hides the waiting animation once actual
                    // downloading begins.
                    m_ProgressCanvas.ProgressUI.transform.localScale = Vector3.one;
                    m_ProgressCanvas.WaitAnimation.transform.localScale = Vector3.zero;
                }
                break;

            case AssetBundle_Downloader.UPDATE_STATE.Updating_Complete:
                AssetBundleDownloadComplete();
                break;

            // The failure states share one pattern: close the panel, play sound 0, show an alert
            // and report false. All but Network_unstable show the downloader's message.
            case AssetBundle_Downloader.UPDATE_STATE.Server_Connect_Fail:
                        
                if (ProgressCanvas != null)
                {
                    m_ProgressCanvas.ClosePanel();
                }
                PublicManager.m_SoundController.PlaySE_ID(0);
                PublicManager.m_MainController.Alert(message , "OK");
                AssetBundleDownloadFailed();
                break;

            case AssetBundle_Downloader.UPDATE_STATE.Network_unstable:
                if (ProgressCanvas != null)
                {
                    m_ProgressCanvas.ClosePanel();
                }
                PublicManager.m_SoundController.PlaySE_ID(0);
                PublicManager.m_MainController.Alert("The network status is unstable.", "OK");
                AssetBundleDownloadFailed();
                break;

            case AssetBundle_Downloader.UPDATE_STATE.File_Exception:
                if (ProgressCanvas != null)
                {
                    m_ProgressCanvas.ClosePanel();
                }
                PublicManager.m_SoundController.PlaySE_ID(0);
                PublicManager.m_MainController.Alert(message, "OK");
                AssetBundleDownloadFailed();
                break;

            case AssetBundle_Downloader.UPDATE_STATE.XmlException:
                if (ProgressCanvas != null)
                {
                    m_ProgressCanvas.ClosePanel();
                }
                PublicManager.m_SoundController.PlaySE_ID(0);
                PublicManager.m_MainController.Alert(message, "OK");
                AssetBundleDownloadFailed();
                break;
        }
    }
    
    // 실패
    void AssetBundleDownloadFailed()
    {
        m_ResultHandler(false);
    }
    
    //===== 다운로드 완료 (메인에서 콜하였다면 콜백 처리) =====
    void AssetBundleDownloadComplete()
    {
        if (ProgressCanvas != null)
        {
            // Forces both bars full even if the last progress callback reported less.
            Text_ProgressState.text =  "Download Complete!";
            Slider_DownloadStateFile.value = 1;
            Slider_DownloadStateTotal.value = 1;

            m_ProgressCanvas.ClosePanel();
        }
        
        m_ResultHandler(true);
    }
}
