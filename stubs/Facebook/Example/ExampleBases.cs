// Stand-in for the Facebook SDK example-scene helpers (Facebook.Unity.Example: ConsoleBase, MenuBase, LogView) that src/Facebook/Unity/Example/*.cs derive from; headless: no GUI is drawn, so no button is ever pressed.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity.Example
{
    /// <summary>
    /// Nothing is drawn here, so Button always returns false. The SDK's ConsoleBase draws a GUI
    /// button and returns true when it is clicked.
    /// </summary>
    internal class ConsoleBase : MonoBehaviour
    {
        protected string Status { get; set; }

        protected string LastResponse { get; set; }

        protected bool Button(string label)
        {
            return false;
        }
    }

    internal abstract class MenuBase : ConsoleBase
    {
        protected abstract void GetGui();

        protected void HandleResult(IResult result)
        {
            if (result == null)
            {
                this.LastResponse = "Null Response";
            }
            else if (!string.IsNullOrEmpty(result.Error))
            {
                this.Status = "Error - Check log for details";
                this.LastResponse = "Error Response:\n" + result.Error;
            }
            else if (result.Cancelled)
            {
                this.Status = "Cancelled - Check log for details";
                this.LastResponse = "Cancelled Response:\n" + result.RawResult;
            }
            else
            {
                this.Status = "Success - Check log for details";
                this.LastResponse = "Success Response:\n" + result.RawResult;
            }

            LogView.AddLog(this.LastResponse);
        }
    }

    internal class LogView : ConsoleBase
    {
        private static List<string> events = new List<string>();

        public static void AddLog(string log)
        {
            events.Insert(0, log);
            Debug.Log(log);
        }
    }
}
