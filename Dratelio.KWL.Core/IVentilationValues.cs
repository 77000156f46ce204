/*
 * Read-only flow rate, saved energy and three filter due dates, while level, control mode and
 * season are properties set through TrySet.
 */
namespace Dratelio.KWL.Core
{
	public interface IVentilationValues
	{
		IObservableValue<FloatMeasurements> FlowRate { get; }
		IObservableProperty<Reference<VentilationLevel>>VentilationLevel { get; }
		IObservableProperty<ControlModeData> ControlMode { get; }
		IObservableValue<FloatMeasurements> SavedEnergy { get; }
		IObservableProperty<SeasonData>Season { get; }
		IObservableValue<Reference<System.DateTime>>DeviceFilterDueDate { get; }
		IObservableValue<Reference<System.DateTime>>RoomFilterDueDate { get; } 
		IObservableValue<Reference<System.DateTime>>ExternalFilterDueDate { get; }
	}
}
