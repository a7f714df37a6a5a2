// Stand-in for the project's TwitterImageCommitter (composes the share image and posts it to Twitter): no Twitter service here; Do answers failure
// (only a test's own TestPosts makes the service there and the post go through).
using System;
using UnityEngine;

public class TwitterImageCommitter : MonoBehaviour
{
    public static bool TestPosts = false;

    public class SettingGroup
    {
        public string MandrakeID;
        public GlobalConsts.RewardRecordType MandrakeType;
        public string BackgroundImageName;
        public tk2dBaseSprite MandrakeImage;
        public string MandrakeImageName;
        public string GroupText;
        public string CategoryText;
        public string NameText;
    }

    public void Do(SettingGroup settings, Action onSuccess = null, Action onFailure = null)
    {
        if (TestPosts)
        {
            if (onSuccess != null) onSuccess();
            return;
        }
        Debug.Log("TwitterImageCommitter.Do " + settings.MandrakeID + ": no Twitter service here, not posted");
        if (onFailure != null)
        {
            onFailure();
        }
    }
}
