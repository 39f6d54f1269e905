// Stand-in for the Facebook SDK example scaffolding (Facebook.Unity.Example MenuBase, LogView, Constants): headless stand-in written for this project, not Facebook's code.
using UnityEngine;

namespace Facebook.Unity.Example
{
    public static class Constants
    {
        public static bool IsMobile
        {
            get { return Application.isMobilePlatform; }
        }
    }

    /// <summary>The example log: lines added by the menus, written to the Unity log.</summary>
    public static class LogView
    {
        public static void AddLog(string log)
        {
            Debug.Log(log);
        }
    }

    /// <summary>
    /// An example menu: OnGUI lays out the menu's buttons (GetGui) in a column, then shows Status.
    /// HandleResult turns an SDK result into Status and a LogView line.
    /// </summary>
    public abstract class MenuBase : MonoBehaviour
    {
        const float ButtonHeight = 60, ButtonWidth = 400, Margin = 10;
        float mNextY;

        string mStatus;

        /// <summary>The menu's status line; a change is also written to the Unity log, the headless screen.</summary>
        public string Status
        {
            get { return mStatus; }
            set { if (value != mStatus) Debug.Log("Status: " + value); mStatus = value; }
        }
        public string LastResponse { get; protected set; }

        protected abstract void GetGui();

        protected bool Button(string label)
        {
            var r = new Rect(Margin, mNextY, ButtonWidth, ButtonHeight);
            mNextY += ButtonHeight + Margin;
            return GUI.Button(r, label);
        }

        protected void HandleResult(IResult result)
        {
            if (result == null)
            {
                LastResponse = "Null Response";
            }
            else if (!string.IsNullOrEmpty(result.Error))
            {
                Status = "Error - Check log";
                LastResponse = "Error Response:\n" + result.Error;
            }
            else if (result.Cancelled)
            {
                Status = "Cancelled - Check log";
                LastResponse = "Cancelled Response:\n" + result.RawResult;
            }
            else if (!string.IsNullOrEmpty(result.RawResult))
            {
                Status = "Success - Check log";
                LastResponse = "Success Response:\n" + result.RawResult;
            }
            else
            {
                LastResponse = "Empty Response";
            }
            LogView.AddLog(result == null ? LastResponse : result.ToString());
        }

        void OnGUI()
        {
            mNextY = Margin;
            GetGui();
            GUI.Label(new Rect(Margin, mNextY, ButtonWidth, ButtonHeight), "Status: " + Status);
        }
    }
}
