/*
 * Keeps the warning list in an observable property that the remote manager fills, and tracks which
 * warnings were read. A warning counts as read once the server accepts a mark-as-read request; its
 * id is then stored locally under a prefixed key. GetUnreadWarnings filters the current list
 * against those stored flags.
 */
using Prinemex.PCL.Core.Network;
using Prinemex.PCL.Core.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TinyIoC;

namespace Dratelio.KWL.Core
{
    internal class WarningsImpl : IWarnings
    {
        /// <summary>
        /// The remote manager updates this property and Warnings exposes it read-only.
        /// </summary>
        private readonly IInternalObservableProperty<IEnumerable<Warning>> _warnings;
        private ICommunicationManager _communicationManager;
        private IConfigurationDAO _configurationDAO;
        /// <summary>
        /// For example, the warning with id "42" is stored under the key "ReadWarningID-42".
        /// </summary>
        private const string _warningPrefix = "ReadWarningID-";
        private const int _warningReadInt = 1;

        public IObservableValue<IEnumerable<Warning>> Warnings { get { return _warnings; } }

        public WarningsImpl(TinyIoCContainer container, IInternalRemoteManager remoteManager, ICommunicationManager communicationManager, IConfigurationDAO configurationDAO)
        {
            _communicationManager = communicationManager;
            _configurationDAO = configurationDAO;

            _warnings = container.ResolveObservableProperty<IEnumerable<Warning>>(WarningNames.WARNINGS);

            // The list is registered as IEnumerable<WarningTransport>, which maps to the
            // enumerable and complex-value converters that BusinessModule registers for warnings.
            remoteManager.Add<IEnumerable<Warning>, IEnumerable<WarningTransport>>(Scope.Warnings, _warnings);
        }

        /// <summary>
        /// Marks a warning as read across multiple devices
        /// </summary>
        /// <param name="warning"></param>
        /// <returns></returns>
        public async Task<bool> TryMarkAsReadAsync(Warning warning)
        {
            var markedAsRead = false;
            try
            {
                // Send a mark as read request with the warning id. 
                MarkWarningAsReadRequest requestMarkAsRead = new MarkWarningAsReadRequest(warning.Id);
                markedAsRead = await _communicationManager.RequestAsync<bool>(requestMarkAsRead);
                // The local flag is written only after the server confirms, so a failed request
                // leaves the warning unread on this device.
                if (markedAsRead == true)
                {
                    // Mark locally with storage entry on success
                    _configurationDAO.SetInt(_warningPrefix + warning.Id, _warningReadInt);
                }
                return markedAsRead;
            }
            catch
            {
                // Any exception returns false, including a null warning or a failure of SetInt
                // after the server has already confirmed.
                return false;
            }
        }

        /// <summary>
        /// Returns unnread warnings that have not been marked as read yet
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Warning> GetUnreadWarnings()
        {
            // A null list or null property yields an empty result rather than null.
            IEnumerable<Warning> warnings = _warnings?.Value;

            List<Warning> returnList = new List<Warning>();
            if (warnings != null)
            {
                foreach (var warning in warnings)
                {
                    // Check if key exists and has specific value
                    int? value = _configurationDAO.GetInt(_warningPrefix + warning.Id, 0);
                    // 0 is passed as the default. A stored 1 excludes the warning, 0 or any other
                    // number keeps it, and a null result also excludes it.
                    if (value != null && value != _warningReadInt)
                    {
                        returnList.Add(warning);
                    }
                }
            }

            return returnList;
        }

    }
}
