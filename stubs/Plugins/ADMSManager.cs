// Stand-in for the analytics client (an analytics service): it keeps the events it is given and sends nothing.
using System.Collections.Generic;
using UnityEngine;

public static class ADMSEvent
{
    public const int BadgeReward = 41;
    public const int BadgeCarrousel = 42;
}

public class ADMSManager : Singleton<ADMSManager>
{
    /// <summary>Every event tracked so far, as "kind:arguments".</summary>
    public readonly List<string> m_Tracked = new List<string>();

    public string GetAppName() { return "runner"; }
    public void TrackEventMobile(int i_Event, string i_Params) { m_Tracked.Add("mobile:" + i_Event + ":" + i_Params); }
    public void TrackEventWeb(string i_Category, string i_Action, string i_Label) { m_Tracked.Add("web:" + i_Category + ":" + i_Action + ":" + i_Label); }
    public void TrackAppState(string i_State, string i_Value) { m_Tracked.Add("state:" + i_State + ":" + i_Value); }
}
