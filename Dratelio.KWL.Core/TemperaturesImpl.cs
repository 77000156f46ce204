/*
 * Exposes temperature readings and limits as observable values. Each one is resolved from the
 * TinyIoC container by a name in TemperatureNames and then registered with the remote manager
 * under Scope.Temperature. Room temperature uses FloatMeasurements with its measurement table.
 * RoomReference and RoomMax are RestrictedFloat values with optional bounds and are the only two
 * exposed as IObservableProperty. The four air temperatures and the afterburner flag are single
 * values wrapped in Reference and carried as JToken.
 */
using Newtonsoft.Json.Linq;
using TinyIoC;

namespace Dratelio.KWL.Core
{
    class TemperaturesImpl : ITemperatures
    {
        private readonly IInternalObservableProperty<FloatMeasurements> _room;
        private readonly IInternalObservableProperty<RestrictedFloat> _roomReference;
        private readonly IInternalObservableProperty<RestrictedFloat> _roomMax;
        /// <summary>
        /// Reference&lt;float&gt; lets an air temperature be null when absent, instead of reading
        /// as 0.
        /// </summary>
        private readonly IInternalObservableProperty<Reference<float>> _deviceIntakeAir;
        private readonly IInternalObservableProperty<Reference<float>> _incomingAir;
        private readonly IInternalObservableProperty<Reference<float>> _outgoingAir;
        private readonly IInternalObservableProperty<Reference<float>> _exhaustAir;
        /// <summary>
        /// The afterburner state uses the same Reference wrapper around a bool, so its token is
        /// true or false.
        /// </summary>
        private readonly IInternalObservableProperty<Reference<bool>> _afterBurner;

        public IObservableValue<FloatMeasurements> Room { get { return _room; } }
        public IObservableProperty<RestrictedFloat> RoomReference { get { return _roomReference; } }
        public IObservableProperty<RestrictedFloat> RoomMax { get { return _roomMax; } }
        public IObservableValue<Reference<float>> DeviceIntakeAir { get { return _deviceIntakeAir; } }
        public IObservableValue<Reference<float>> IncomingAir { get { return _incomingAir; } }
        public IObservableValue<Reference<float>> OutgoingAir { get { return _outgoingAir; } }
        public IObservableValue<Reference<float>> ExhaustAir { get { return _exhaustAir; } }
        public IObservableValue<Reference<bool>> AfterBurner { get { return _afterBurner; } }

        /// <summary>
        /// The constructor resolves and registers eight properties, all under Scope.Temperature.
        /// </summary>
        public TemperaturesImpl(TinyIoCContainer container, IInternalRemoteManager remoteManager)
        {
            _room = container.ResolveObservableProperty<FloatMeasurements>(TemperatureNames.ROOM);
            // Room temperature keeps its history table and its Current and Realtime values through
            // FloatMeasurementsTransport.
            remoteManager.Add<FloatMeasurements, FloatMeasurementsTransport>(Scope.Temperature, _room);

            _roomReference = container.ResolveObservableProperty<RestrictedFloat>(TemperatureNames.ROOM_REFERENCE);
            // Both room limits travel as RestrictedFloatTransport, whose min, max and step are
            // left out of the JSON when null.
            remoteManager.Add<RestrictedFloat, RestrictedFloatTransport>(Scope.Temperature, _roomReference);

            _roomMax = container.ResolveObservableProperty<RestrictedFloat>(TemperatureNames.ROOM_MAX);
            remoteManager.Add<RestrictedFloat, RestrictedFloatTransport>(Scope.Temperature, _roomMax);

            _deviceIntakeAir = container.ResolveObservableProperty<Reference<float>>(TemperatureNames.DEVICE_INTAKE_AIR);
            // Each air temperature is converted to and from a JToken through the Reference JSON
            // round trip; a null Reference becomes a null token.
            remoteManager.Add<Reference<float>, JToken>(Scope.Temperature, _deviceIntakeAir);

            _incomingAir = container.ResolveObservableProperty<Reference<float>>(TemperatureNames.INCOMING_AIR);
            remoteManager.Add<Reference<float>, JToken>(Scope.Temperature, _incomingAir);

            _outgoingAir = container.ResolveObservableProperty<Reference<float>>(TemperatureNames.OUTGOING_AIR);
            remoteManager.Add<Reference<float>, JToken>(Scope.Temperature, _outgoingAir);

            _exhaustAir = container.ResolveObservableProperty<Reference<float>>(TemperatureNames.EXHAUST_AIR);
            remoteManager.Add<Reference<float>, JToken>(Scope.Temperature, _exhaustAir);
            
            _afterBurner = container.ResolveObservableProperty<Reference<bool>>(TemperatureNames.AFTERBURNER);
            // The flag is registered last with the same Reference-to-JToken pairing as the air
            // temperatures.
            remoteManager.Add<Reference<bool>, JToken>(Scope.Temperature, _afterBurner);
        }
    }
}
