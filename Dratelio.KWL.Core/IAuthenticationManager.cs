using System;
using System.Threading.Tasks;
using Prinemex.PCL.Core.Network;
using Prinemex.PCL.Core.Utils;

namespace Dratelio.KWL.Core
{
	/// <summary>
	/// Also acts as a communication filter. Listeners learn of session loss through the event,
	/// which carries the business result; a successful authentication raises the established event.
	/// </summary>
	public interface IAuthenticationManager : ICommunicationFilter
	{
		/// <summary>
		/// Eventhandler which is raised if session has been lost. (e.g. timeout)
		/// </summary>
		event EventHandler<BusinessResult> SessionLost;

		/// <summary>
		/// Eventhandler which is raised if session has been successfully (re-)established.
		/// </summary>
		event EventHandler SessionEstablished;

		/// <summary>
		/// Gets a value indicating whether this authentication is active.
		/// </summary>
		/// <value><c>true</c> if authenticated; otherwise, <c>false</c>.</value>
		bool Authenticated { get; }

		/// <summary>
		/// Tries to authenticate towards the Dratelio Connect Web Application.
		/// </summary>
		Task<BusinessResult> AuthenticateAsync();
	}
}
