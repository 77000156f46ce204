/*
 * Logs in with the stored activation name and token and tracks the session in a flag. The
 * constructor registers the instance as a filter on the communication manager, so requests sent
 * there pass through FilterAsync. AuthenticateAsync requires an activated device, sends an
 * authentication request, then sets the flag and raises SessionEstablished. When a request is
 * rejected with 401 or 400, the filter clears the flag, logs in again and replays the request; if
 * logging in fails, SessionLost receives the failure and the original error is rethrown.
 */
using System;
using System.Threading.Tasks;
using Prinemex.PCL.Core.Network;
using Prinemex.PCL.Core.Utils;

namespace Dratelio.KWL.Core
{
    internal class AuthenticationManagerImpl : IAuthenticationManager, ICommunicationFilter
    {
        private readonly ICommunicationManager _communicationManager;
        private readonly IInternalActivationManager _activationManager;

        public event EventHandler<BusinessResult> SessionLost;
        public event EventHandler SessionEstablished;

        public AuthenticationManagerImpl(ICommunicationManager communicationManager, IInternalActivationManager activationManager)
        {
            _communicationManager = communicationManager;
            _activationManager = activationManager;
            // The filter is added here and never removed by this class.
            _communicationManager.Filters.Add(this);
        }

        public bool Authenticated { get; private set; }

        public async Task<BusinessResult> AuthenticateAsync()
        {
            // The flag is local only; an expired server session is noticed by FilterAsync, which
            // clears it.
            if (Authenticated)
            {
                return BusinessResult.Success;
            }

            try
            {
                // CheckState throws on a device that is not activated; the catch below turns that
                // into a faulted result instead of an exception.
                Preconditions.CheckState(_activationManager.Activated, $"Authentication is only possible with an activated device. Use {nameof(IActivationManager)} to active this device.");
                
                await _communicationManager.RequestAsync(new AuthenticationRequest(_activationManager.ActivationName, _activationManager.ActivationToken));
                
                Authenticated = true;
                SessionEstablished?.Invoke(this, EventArgs.Empty);

                return BusinessResult.Success;
            }
            catch (Exception exception)
            {
                return new BusinessResult(exception);
            }
        }

        /// <summary>
        /// Only 401 and 400 responses trigger re-authentication; every other protocol error, and any
        /// rejection of the activation or authentication itself, is rethrown unchanged.
        /// </summary>
        public async Task<Response> FilterAsync(Request request, Func<Request, Task<Response>> nextFilter)
        {
            try
            {
                return await nextFilter(request);
            }
            catch (ProtocolException exception)
            {
                // Because && binds tighter than ||, this reads as: status is neither 401 nor 400,
                // or the request is itself an authentication or activation request.
                if (exception.HttpStatusCode != System.Net.HttpStatusCode.Unauthorized &&
                    exception.HttpStatusCode != System.Net.HttpStatusCode.BadRequest ||
                    request is AuthenticationRequest || request is ActivationRequest)
                {
                    throw;
                }

                // Cleared first, or AuthenticateAsync would return Success at once without sending
                // anything.
                Authenticated = false;
                var result = await AuthenticateAsync();

                if (result.IsFaulted)
                {
                    if (SessionLost != null)
                    {
                        SessionLost(this, result);
                    }

                    // The caller sees the original 401 or 400 error; the authentication failure
                    // reaches only SessionLost subscribers.
                    throw exception;
                }

                // The original request is replayed once through the filters after this one, so a
                // second rejection reaches the caller instead of entering this filter again.
                return await nextFilter(request);
            }
        }
    }
}
