// A plain stand-in for the analytics service: each event is printed instead of sent.
using System;

namespace GameEngine {

    public class GameEngineAnalytics {
        public void DesignEvent(string eventName)
            {
            Console.WriteLine("analytics: " + eventName);
            }
    }
}
