/*
 * Observable overall humidity readings, plus Min and Max limits that accept TrySet.
 */
namespace Dratelio.KWL.Core
{
	public interface IHumidity
	{
		IObservableValue<FloatMeasurements> Overall { get; }
		IObservableProperty<RestrictedFloat> Min { get; }
		IObservableProperty<RestrictedFloat> Max { get; }
	}
}
