// Stand-in for GameAnalytics' GA.API (analytics): the events sent are kept, in order, in GA.API.Sent.events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GA.API
{
    public static class Sent
    {
        public static readonly List<string> events = new List<string>();
    }

    public static class Design
    {
        public static void NewEvent(string eventName, float eventValue, Vector3 trackPosition)
        {
            Sent.events.Add(eventName);
        }
    }

    public static class Business
    {
        public static void NewEvent(string eventName, string currency, int amount)
        {
            Sent.events.Add(eventName + " " + currency + " " + amount);
        }
    }
}
