using System.Threading.Tasks;

namespace Dratelio.KWL.Core
{
	public enum Scope
	{
		None = 0,
		Ventilation = 1,
		Temperature = 2,
		Humidity = 3,
		Sensors = 4,
		Reservoir = 5,
		Settings = 6,
		Warnings = 7,
		// Every scope in one load.
		All = 8,
		// Version data; no property is bound to it yet.
		VersionKeys = 9
	}

	public interface IRemoteManager
	{
		/// <summary>
		/// Loads the data group named by the scope; None is value 0.
		/// </summary>
		Task LoadAsync (Scope scope);
	}
}
