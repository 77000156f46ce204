/*
 * Exposes humidity as three observable properties. Each one is resolved from the TinyIoC container
 * by a name in HumidityNames and then registered with the remote manager under Scope.Humidity,
 * paired with its transport type. Overall is exposed as IObservableValue, while Min and Max are
 * exposed as IObservableProperty.
 */
using TinyIoC;

namespace Dratelio.KWL.Core
{
    /// <summary>
    /// These strings are the names passed to ResolveObservableProperty, so changing one changes
    /// which container registration is looked up.
    /// </summary>
    public static class HumidityNames
    {
        public static readonly string OVERALL = "HumidityOverall";
        public static readonly string MIN = "HumidityMin";
        public static readonly string MAX = "HumidityMax";
    }

    class HumidityImpl : IHumidity
    {
        private readonly IInternalObservableProperty<FloatMeasurements> _overall;
        private readonly IInternalObservableProperty<RestrictedFloat> _min;
        private readonly IInternalObservableProperty<RestrictedFloat> _max;
        
        public IObservableValue<FloatMeasurements> Overall { get { return _overall; } }
        public IObservableProperty<RestrictedFloat> Min { get { return _min; } }
        public IObservableProperty<RestrictedFloat> Max { get { return _max; } }
        
        public HumidityImpl(TinyIoCContainer container, IInternalRemoteManager remoteManager)
        {
            _overall = container.ResolveObservableProperty<FloatMeasurements>(HumidityNames.OVERALL);
            // FloatMeasurements is paired with FloatMeasurementsTransport, the same pair
            // FloatMeasurementsTransportConverter maps between.
            remoteManager.Add<FloatMeasurements, FloatMeasurementsTransport>(Scope.Humidity, _overall);

            _min = container.ResolveObservableProperty<RestrictedFloat>(HumidityNames.MIN);
            // Min and Max both travel as RestrictedFloatTransport, the pair handled by
            // RestrictedFloatTransportConverter.
            remoteManager.Add<RestrictedFloat, RestrictedFloatTransport>(Scope.Humidity, _min);

            _max = container.ResolveObservableProperty<RestrictedFloat>(HumidityNames.MAX);
            remoteManager.Add<RestrictedFloat, RestrictedFloatTransport>(Scope.Humidity, _max);
        }
    }
}
