/*
 * Read-only platform settings: productive flag, data directory and language.
 */
namespace Dratelio.KWL.Core
{
	/// <summary>
	/// Platform configuration
	/// </summary>
	public interface IPlatformConfiguration
    {
        bool ProductiveMode { get; }
		string DataDirectory { get; }
        string Language { get; }
    }
}
