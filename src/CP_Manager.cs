/*
 * Sends an analytics custom event named booster_click that carries the booster's name; Awake
 * stores the component in the static Instance for callers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Posts the menu's analytics events.
/// </summary>
public class CP_Manager : MonoBehaviour
{
    public static CP_Manager Instance { get; set; }

    void Awake()
    {
        Instance = this;
    }

    public void PostBoosterClick(string booster)
    {
        Analytics.CustomEvent("booster_click", new Dictionary<string, object> { { "Booster", booster } });
    }
}
