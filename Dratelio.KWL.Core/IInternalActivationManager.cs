namespace Dratelio.KWL.Core
{
	/// <summary>
	/// Internal activation manager for internal services access
	/// </summary>
	public interface IInternalActivationManager : IActivationManager
	{
		/// <summary>
		/// Name and token stored from activation, for internal service calls.
		/// </summary>
		string ActivationName { get; }
		string ActivationToken { get; }
	}
}
