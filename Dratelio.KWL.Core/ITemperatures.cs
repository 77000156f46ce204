/*
 * Room temperature readings plus reference and maximum setpoints that accept TrySet, then
 * read-only temperatures at four air points and an after-burner flag.
 */
namespace Dratelio.KWL.Core
{
	public interface ITemperatures
	{
		IObservableValue<FloatMeasurements> Room { get; }
		IObservableProperty<RestrictedFloat> RoomReference { get; }
		IObservableProperty<RestrictedFloat> RoomMax { get; }
		IObservableValue<Reference<float>> DeviceIntakeAir { get; }
		IObservableValue<Reference<float>> IncomingAir { get; }
		IObservableValue<Reference<float>> OutgoingAir { get; }
		IObservableValue<Reference<float>> ExhaustAir { get; }
		IObservableValue<Reference<bool>> AfterBurner { get; }
	}
}
