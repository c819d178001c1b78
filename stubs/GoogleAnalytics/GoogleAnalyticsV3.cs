// Stand-in for the Google Analytics plugin's GoogleAnalyticsV3 component (service not available here): keeps the
// screens and events logged, readable by tests.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {
    public List<string> Screens = new List<string>();
    public List<(string category, string action, string label, long value)> Events = new List<(string category, string action, string label, long value)>();

    public void LogScreen(string title) {
        Screens.Add(title);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) {
        Events.Add((eventCategory, eventAction, eventLabel, value));
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel) {
        LogEvent(eventCategory, eventAction, eventLabel, 0);
    }

    // Hits are kept here; there is nothing to send them to.
    public void DispatchHits() {
    }
}
