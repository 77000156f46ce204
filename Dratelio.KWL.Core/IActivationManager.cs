using System.Threading.Tasks;
using Prinemex.PCL.Core.Utils;

namespace Dratelio.KWL.Core
{
	/// <summary>
	/// Exposes whether the device is activated and which role it has. Activation returns a business
	/// result rather than throwing. Deactivation is synchronous and returns nothing.
	/// </summary>
	public interface IActivationManager
	{
		/// <summary>
		/// Gets a value indicating whether business operations can be done, because the device is activated.
		/// </summary>
		/// <value><c>true</c> if activated; otherwise, <c>false</c></value>
		bool Activated { get; }

		/// <summary>
		/// Gets the user role of this device. User role indicates business rights of the device.
		/// </summary>
		/// <value>The user role.</value>
		UserRole UserRole { get; }

		/// <summary>
		/// Activates this instance with a valid e-mail address and DRATELIO Connect Web Application token.
		/// </summary>
		Task<BusinessResult> ActivateAsync(string mail, string token);
	
		/// <summary>
		/// Deactivates this instance. Resetting the session cookie and tokens to (null)
		/// for outgoing and incoming data.
		/// </summary>
		void Deactivate ();
	}
}
