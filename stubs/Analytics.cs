// Stand-in for Google Analytics: logs each event hit.
using UnityEngine;

public class Analytics
{
    public static Analytics gua = new Analytics();

    public void sendEventHit(string category, string action, string label, int value)
    {
        Debug.Log("Analytics: " + category + " " + action);
    }
}
