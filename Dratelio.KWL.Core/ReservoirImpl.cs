/*
 * Exposes the reservoir's current temperature and its temperature reference as observable
 * properties. Each one is resolved from the TinyIoC container by a name in ReservoirNames and then
 * registered with the remote manager under Scope.Reservoir. CurrentTemperature is exposed as
 * IObservableValue and TemperatureReference as IObservableProperty.
 */
using TinyIoC;

namespace Dratelio.KWL.Core
{
    /// <summary>
    /// These strings are the container lookup names, so they must match the names the properties
    /// were registered under.
    /// </summary>
    public static class ReservoirNames
    {
        public static readonly string CURRENT_TEMPERATURE = "ReservoirCurrentTemperature";
        public static readonly string TEMPERATURE_REFERENCE = "ReservoirTemperatureReference";
    }

    class ReservoirImpl : IReservoir
    {
        private readonly IInternalObservableProperty<FloatMeasurements> _currentTemperature;
        private readonly IInternalObservableProperty<RestrictedFloat> _temperatureReference;

        public IObservableValue<FloatMeasurements> CurrentTemperature { get { return _currentTemperature; } }
        public IObservableProperty<RestrictedFloat> TemperatureReference { get { return _temperatureReference; } }

        public ReservoirImpl(TinyIoCContainer container, IInternalRemoteManager remoteManager)
        {
            _currentTemperature = container.ResolveObservableProperty<FloatMeasurements>(ReservoirNames.CURRENT_TEMPERATURE);
            // Registered with FloatMeasurementsTransport, the type pair that
            // FloatMeasurementsTransportConverter handles.
            remoteManager.Add<FloatMeasurements, FloatMeasurementsTransport>(Scope.Reservoir, _currentTemperature);

            _temperatureReference = container.ResolveObservableProperty<RestrictedFloat>(ReservoirNames.TEMPERATURE_REFERENCE);
            // The reference is a RestrictedFloat, so it carries optional Min, Max and Step
            // alongside the Actual value.
            remoteManager.Add<RestrictedFloat, RestrictedFloatTransport>(Scope.Reservoir, _temperatureReference);
        }
    }
}
