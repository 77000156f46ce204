/*
 * Holds the request type, target address and approximate sent and received byte counts of one
 * communication.
 */
using System;

namespace Prinemex.PCL.Core.Network
{
    public class CommunicationMeasurementEventArgs
    {
        public RequestType RequestType { get; set; }
        public Uri Uri { get; set; }
        public long ApproximateBytesSent { get; set; }
        public long ApproximateBytesReceived { get; set; }
    }
}
