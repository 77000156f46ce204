/*
 * Read-only observable sensor measurements and zone data, each raising change events.
 */
namespace Dratelio.KWL.Core
{
	public interface ISensors
	{
		IObservableValue<FloatMeasurements> SensorMeasurements { get; }
		IObservableValue<Zones> Zones { get; }
	}
}
