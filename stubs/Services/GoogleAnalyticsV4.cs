// Stand-in for the Google Analytics plugin (GoogleAnalyticsV4): each hit is printed as one line on stdout.
using System;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public string bundleVersion;

	public void LogScreen(string title)
	{
		Console.WriteLine("GA screen: " + title);
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Console.WriteLine("GA event: " + eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value);
	}
}
