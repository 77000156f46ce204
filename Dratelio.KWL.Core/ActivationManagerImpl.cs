/*
 * Keeps the device's activation state in configuration storage: the name, secret token and user
 * role are read from and written to the configuration DAO under fixed keys on every access, so the
 * object holds no copy of them. ActivateAsync sends the mail and token through the communication
 * manager, then stores the returned token and role and the mail as the name. Deactivate clears
 * these values and then deletes all complex-value rows and all configuration entries.
 */
using System;
using System.Threading.Tasks;
using Prinemex.PCL.Core.Database;
using Prinemex.PCL.Core.Network;
using Prinemex.PCL.Core.Utils;
using TinyIoC;

namespace Dratelio.KWL.Core
{
    internal class ActivationManagerImpl : IInternalActivationManager
    {
        private static readonly string CONFIG_ACTIVATION_NAME = "ActivationName";
        private static readonly string CONFIG_ACTIVATION_SECRET = "ActivationSecret";
        private static readonly string CONFIG_USER_ROLE = "ActivationUserRole";
        private readonly ICommunicationManager _communicationManager;
        private readonly IConfigurationDAO _configurationDAO;

        public ActivationManagerImpl(ICommunicationManager communicationManager, IConfigurationDAO configurationDAO)
        {
            _communicationManager = communicationManager;
            _configurationDAO = configurationDAO;
        }

        public bool Activated
        {
            // Both name and token must be non-blank; a stored role alone does not make the device
            // activated.
            get { return !string.IsNullOrWhiteSpace(ActivationName) && !string.IsNullOrWhiteSpace(ActivationToken); }
        }

        public string ActivationName
        {
            get { return _configurationDAO.GetString(CONFIG_ACTIVATION_NAME); }
            private set { _configurationDAO.SetString(CONFIG_ACTIVATION_NAME, value); }
        }

        public string ActivationToken
        {
            get { return _configurationDAO.GetString(CONFIG_ACTIVATION_SECRET); }
            private set { _configurationDAO.SetString(CONFIG_ACTIVATION_SECRET, value); }
        }

        public UserRole UserRole 
        {
            get
            {
                var value = _configurationDAO.GetInt(CONFIG_USER_ROLE);
                // A missing entry and an integer that is not a defined member both read as None.
                if (value == null || !Enum.IsDefined(typeof(UserRole), value.Value))
                {
                    return UserRole.None;
                }
              
                return (UserRole)value.Value;
           
            }
            private set
            {
                // An undefined value is dropped without a write, so the previously stored role
                // stays in place.
                if (Enum.IsDefined(typeof(UserRole), value))
                {
                    _configurationDAO.SetInt(CONFIG_USER_ROLE, (int)value);
                }
            }
        }

        public async Task<BusinessResult> ActivateAsync(string mail, string token)
        {
            Preconditions.CheckArgument(!string.IsNullOrEmpty(mail), "mail");
            Preconditions.CheckArgument(!string.IsNullOrEmpty(token), "token");
            
            // When already activated, no request is sent and the given mail and token are not
            // compared with the stored ones.
            if (Activated)
            {
                return BusinessResult.Success;
            }

            try
            {
                var transport =
                    await
                        _communicationManager.RequestAsync<ActivationTransport>(new ActivationRequest(mail, token));
                // A failure in the request or in any of these writes is returned as a faulted
                // result, and values written before it stay stored.
                ActivationToken = transport.Token;
                UserRole = (UserRole)transport.UserRole;
                ActivationName = mail;

                return BusinessResult.Success;
            }
            catch (Exception exception)
            {
                return BusinessResult.FromFailure(exception);
            }
        }

        public void Deactivate()
        {
            ActivationToken = null;
            UserRole = UserRole.None;
            ActivationName = null;
            
            GenericDAO<ComplexValueEntity>.DeleteAll();
            // This wipe goes through the configuration DAO resolved from the TinyIoC container,
            // not through the injected instance.
            TinyIoCContainer.Current.Resolve<IConfigurationDAO>().DeleteAll();
        }
    }
}
