/*
 * Adds a menu button that logs an unlocked-achievement app event with a description parameter and
 * no value. It then writes a log line that points to the analytics page for the current app id.
 */
namespace Facebook.Unity.Example
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Example class for how to use AppEvents
    /// </summary>
    internal class AppEvents : MenuBase
    {
        protected override void GetGui()
        {
            if (this.Button("Log FB App Event"))
            {
                this.Status = "Logged FB.AppEvent";
                var eventName = Facebook.Unity.AppEventName.UnlockedAchievement;
                // A null value is passed so that the event is logged without a numeric value.
                float? nullValue = null;
                var parameters = new Dictionary<string, object>();
                parameters.Add(AppEventParameterName.Description, "Clicked 'Log AppEvent' button");
                FB.LogAppEvent(eventName, nullValue, parameters);

                LogView.AddLog("You may see results showing up at https://www.facebook.com/analytics/" + FB.AppId);
            }
        }
    }
}
