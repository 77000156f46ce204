/*
 * Shared string keys naming the temperature measuring points. Code should compare against the
 * field values, not the field names; AFTERBURNER, for one, holds a string spelled differently from
 * its name.
 */
namespace Dratelio.KWL.Core
{
    public static class TemperatureNames
    {
        public static readonly string ROOM = "Room";
        public static readonly string ROOM_REFERENCE = "RoomReference";
        public static readonly string ROOM_MAX = "RoomMax";
        public static readonly string DEVICE_INTAKE_AIR = "DeviceIntakeAir";
        public static readonly string INCOMING_AIR = "IncomingAir";
        public static readonly string OUTGOING_AIR = "OutgoingAir";
        public static readonly string EXHAUST_AIR = "ExhaustAir";
        public static readonly string AFTERBURNER = "Nachheizung";
    }
}
