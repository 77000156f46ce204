/*
 * Observable reservoir temperature readings plus a restricted reference temperature that accepts
 * TrySet.
 */
namespace Dratelio.KWL.Core
{
	public interface IReservoir
	{
		IObservableValue<FloatMeasurements> CurrentTemperature { get; }
		IObservableProperty<RestrictedFloat> TemperatureReference { get; }
	}
}
