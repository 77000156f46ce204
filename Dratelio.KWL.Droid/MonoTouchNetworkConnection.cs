using System;
using Android.App;
using Android.Net;
using Dratelio.KWL.Core;
using Prinemex.PCL.Core.Network;

namespace Dratelio.KWL.Droid {
    public class MonoTouchNetworkConnection : INetworkConnection {
        private readonly IPlatformConfiguration _configuration;
        private readonly ConnectivityManager _connectivityManager;

        public MonoTouchNetworkConnection(IPlatformConfiguration configuration) {
        }

        public NetworkConnectionType NetworkConnectionType {
            get {
                if (Application.Context != null) {
                    try {
                        // A null ActiveNetworkInfo (no connection) throws here and is reported as
                        // UNKNOWN by the catch, like any other failure; only a Wifi network maps
                        // to WIFI, every other type maps to WAN.
                        return ((ConnectivityManager)Application.Context.GetSystemService (Android.Content.Context.ConnectivityService)).ActiveNetworkInfo.Type == ConnectivityType.Wifi ? NetworkConnectionType.WIFI : NetworkConnectionType.WAN;
                    } catch (Exception e) {
                        return NetworkConnectionType.UNKNOWN;
                    }
                }
                // Without an application context the type cannot be read, so UNKNOWN is the
                // fallback.
                return NetworkConnectionType.UNKNOWN;
            }
        }
    }
}
