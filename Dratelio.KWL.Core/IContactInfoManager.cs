/*
 * Sends a ContactInfo asynchronously and reports the outcome as a bool.
 */
using System.Threading.Tasks;

namespace Dratelio.KWL.Core
{
	public interface IContactInfoManager
	{
		Task<bool> SendContactInfoAsync(ContactInfo info);
	}
}
