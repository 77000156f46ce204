// Stand-in for the OneSignal push-notification SDK binding (Com.OneSignal): no push service here;
// the tags the app sends are recorded (SentTags) so a test or the host can see them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Com.OneSignal.Abstractions;

namespace Com.OneSignal
{
    public class OneSignal
    {
        public static OneSignal Current { get; } = new OneSignal();

        readonly ConcurrentDictionary<string, string> _tags = new ConcurrentDictionary<string, string>();

        /// <summary>Stand-in: the last value sent for each tag.</summary>
        public IReadOnlyDictionary<string, string> SentTags => _tags;

        public Builder StartInit(string appId)
        {
            return new Builder();
        }

        public void SendTag(string key, string value)
        {
            _tags[key] = value;
        }

        public class Builder
        {
            internal Builder()
            {
            }

            public Builder HandleNotificationOpened(Action<OSNotificationOpenedResult> handler)
            {
                return this;
            }

            public void EndInit()
            {
            }
        }
    }
}

namespace Com.OneSignal.Abstractions
{
    public class OSNotificationOpenedResult
    {
        public OSNotification notification;
        public OSNotificationAction action;
    }

    public class OSNotification
    {
        public OSNotificationPayload payload;
    }

    public class OSNotificationPayload
    {
        public Dictionary<string, object> additionalData;
        public string body;
    }

    public class OSNotificationAction
    {
        public string actionID;
    }
}
