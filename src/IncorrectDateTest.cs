using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// Test class to do a primitive check to see if the date on the device
/// is correct.
/// 
/// This is mainly needed for Android to ensure In-App Purchase functionality
/// will work correctly.
/// </summary>
public class IncorrectDateTest : MonoBehaviour 
{
    /// <summary>
    /// The game object to show or hide - based on whether the date is valid
    /// </summary>
    public GameObject IncorrectDateMessage;
    public GameObject CorrectDateMessage;
    public Text TimeDifferenceMessageText;

    /// <summary>
    /// The max allowed difference in seconds between the local Utc time & the server's time
    /// </summary>
    public float MaxOffsetSeconds = 600; // 10 Minutes

    public string[] urls = new string[] { "http://google.com", "http://unity3d.com", "http://facebook.com" };

    private void Start()
    {
        // Hide the error message(s) by default
        if (IncorrectDateMessage)
        {
            IncorrectDateMessage.SetActive(false);
        }

        StartCoroutine(DoDateCheck());
    }

    IEnumerator DoDateCheck()
    {
        bool timeOffsetTooLarge = false;
        bool connectionSuccessful = false;

        foreach (string url in urls)
        {
            Debug.Log("Sending request to: " + url);

            WWW www = new WWW(url);
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                Debug.Log("Valid Response");
                connectionSuccessful = true;

                if (www.responseHeaders.Count > 0 && www.responseHeaders.ContainsKey("DATE"))
                {
                    string dateString = www.responseHeaders["DATE"];

                    DateTime networkDate = DateTime.MinValue;

                    Debug.Log("Date: " + dateString);
                    if (GetDateTimeFromString(dateString, out networkDate))
                    {
                        TimeSpan timeOffset = networkDate - DateTime.Now;

                        Debug.LogFormat("Offset from server time: {0:0.00}", Mathf.Abs((float)timeOffset.TotalSeconds));

                        // The label's existing text is the format template, with {0} for device
                        // time and {1} for server time.
                        TimeDifferenceMessageText.text = string.Format(TimeDifferenceMessageText.text, DateTime.Now.ToLocalTime().ToString(), networkDate.ToLocalTime().ToString());

                        // The absolute value makes a clock that is ahead or behind count the same.
                        // With the default of 600, an offset of 601 seconds fails.
                        if (Mathf.Abs((float)timeOffset.TotalSeconds) > MaxOffsetSeconds)
                        {
                            timeOffsetTooLarge = true;
                        }

                        // The first parsable date decides the result, and the remaining URLs are
                        // not requested.
                        break;
                    }
                    else
                    {
                        Debug.Log("No valid date in header: " + dateString);
                    }
                }
            }
        }

        // If no server answered or no date parsed, the flag stays false and the correct-date
        // message is shown.
        if (!connectionSuccessful)
        {
            Debug.Log("Unable to connect to any of the time servers");
        }


        IncorrectDateMessage.SetActive(timeOffsetTooLarge);
        CorrectDateMessage.SetActive(!timeOffsetTooLarge);
    }
    
    /// <summary>
    /// Given a string containing the date (most likely the date header field sent by a web server),
    /// attempt to parse out the date & return it is a DateTime object in UTC time.
    /// </summary>
    /// <remarks>
    /// It is assumed that the date string will contain the The Greenwich Mean Time abbreviation 'GMT'
    /// </remarks>
    bool GetDateTimeFromString(string dateString, out DateTime date)
    {
        date = DateTime.MinValue;

        // Splitting on commas and reversing puts the date part ahead of the weekday, e.g. "Sun, 30
        // Sep 2012 23:38:17 GMT" gives " 30 Sep 2012 23:38:17 GMT" and then "Sun".
        List<string> dateStrings = dateString.Split(',').Reverse().ToList();

        // The dates can be of the form:
        // Sun, 30 Sep 2012 23:38:17 GMT
        // Tue, 2 Oct 2012 20:54:09 GMT
        foreach (string possibleDate in dateStrings)
        {
            // Only the segment carrying the GMT marker is parsed, so the weekday segment is
            // skipped.
            if (possibleDate.Contains("GMT"))
            {
                if (DateTime.TryParse(possibleDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                {
                    return true;
                }
            }
        }

        return false;
    }
}
