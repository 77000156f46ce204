/*
 * Sends a ContactInfo to the server. The info is wrapped first in a ContactInfoTransport and then
 * in a ContactInfoRequest. That request goes to the injected communication manager, and any
 * exception is turned into a false result.
 */
using Prinemex.PCL.Core.Network;
using System;
using System.Threading.Tasks;

namespace Dratelio.KWL.Core
{
    public class ContactInfoManager : IContactInfoManager
    {
        private ICommunicationManager _communicationManager;

        public ContactInfoManager(ICommunicationManager communicationManager)
        {
            _communicationManager = communicationManager;
        }

        public async Task<bool> SendContactInfoAsync(ContactInfo info)
        {
            var request = new ContactInfoRequest(new ContactInfoTransport(info));

            try
            {
                return await _communicationManager.RequestAsync(request);
            }
            catch (Exception)
            {
                // A thrown error and a request that completed with false both reach the caller as
                // the same false value.
                return false;
            }
        }
    }
}
