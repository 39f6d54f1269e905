/*
 * Shows a button that logs an unlocked-achievement app event with a description parameter and no
 * numeric value. It then updates the status text and adds a log line that pairs an analytics
 * address with this app's id.
 */
namespace Facebook.Unity.Example
{
    using System.Collections.Generic;

    internal class AppEvents : MenuBase
    {
        protected override void GetGui()
        {
            if (Button("Log FB App Event"))
            {
                this.Status = "Logged FB.AppEvent";
                string logEvent = AppEventName.UnlockedAchievement;
                float? logValue = null;
                var parameters = new Dictionary<string, object>()
                {
                    { AppEventParameterName.Description, "Clicked 'Log AppEvent' button" },
                };
                FB.LogAppEvent(logEvent, logValue, parameters);
                LogView.AddLog("You may see results showing up at https://www.facebook.com/analytics/" + FB.AppId);
            }
        }
    }
}
