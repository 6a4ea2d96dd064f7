/*
 * Sends Unity Analytics custom events: one with the game mode, and one per stage start keyed by
 * character and level. Both public methods pass a category and a key to SendCustomEvent. It logs
 * both in color, then sends an event named after the category that holds the key with the value 1.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalneLia.Foundation;
using UnityEngine.Analytics;

public static class UAEventSender
{
    public enum EventCategory {
        /// <summary>
        /// ステージ毎のスタート数
        /// </summary>
        StartStage,
        /// <summary>
        /// 通常/上級プレイ
        /// </summary>
        GameMode,
    }

    //=================================================
    //  通常プレイ/上級プレイを送信
    //=================================================
    public static void SendGameMode(GameValues gameval)
    {
        UAEventSender.EventCategory category = UAEventSender.EventCategory.GameMode;

        string eventKey = "Normal";

        SendCustomEvent (category, eventKey);
    }

    //=================================================
    //  ステージ毎のスタート数を送信
    //=================================================
    public static void SendStartStage(GameValues gameVal)
    {
        UAEventSender.EventCategory category = UAEventSender.EventCategory.StartStage;

        // The level is padded to two digits, so a character named Foo at level 5 gives the key
        // "Foo05".
        string eventKey = gameVal.selectedChara.ToString () + string.Format ("{0:00}", gameVal.selectStageLv);

        SendCustomEvent (category, eventKey);
    }


    private static void SendCustomEvent(UAEventSender.EventCategory category, string eventKey)
    {
        SendCustomEvent(category.ToString(), eventKey);
    }

    private static void SendCustomEvent(string eventName, string eventKey)
    {
        const int ENABLE = 0;
        int isEnabled = ENABLE;

        Debug.Log("EventName:" + (eventName).Color(Color.magenta));
        Debug.Log("eventKey:" + (eventKey).Color(Color.yellow));

        if (isEnabled != ENABLE) {
            Debug.Log (("Not Send Unity Analytics Event.").Color (Color.cyan));
            return;
        }

        Dictionary<string, object> eventValues = new Dictionary<string, object>();
        // The event holds one entry, the key with the count 1, so each call records a single
        // occurrence.
        eventValues.Add(eventKey, 1);
        // The AnalyticsResult is only logged; nothing here retries a failed send.
        AnalyticsResult res = Analytics.CustomEvent(eventName, eventValues);

        Debug.Log(("res = :" + res).Color(Color.cyan));
    }
}
