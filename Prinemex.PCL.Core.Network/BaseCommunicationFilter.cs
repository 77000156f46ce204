using System;
using System.Threading.Tasks;
using Prinemex.PCL.Core.Utils;
using MetroLog;

namespace Prinemex.PCL.Core.Network {
	/// <summary>
	/// Pass-through filter; subclasses override FilterRequest or FilterResponse, or FilterAsync to
	/// change the flow.
	/// </summary>
	public class BaseCommunicationFilter : ICommunicationFilter {

		public BaseCommunicationFilter () {}

		/// <summary>
		/// This method applies the filter. This method does not call <see cref="FilterAsync"/>. It
		/// should not apply any additional filters as those are applied bv the chain.
		/// </summary>
		/// <returns>The async.</returns>
		/// <param name="request">Request.</param>
		/// <param name="nextFilter">Next filter.</param>
		public virtual async Task<Response> FilterAsync(Request request, Func<Request, Task<Response>> nextFilter) {
			// Runs before the rest of the chain, so changes to request are seen by later filters
			// and the final handler.
			this.FilterRequest (request);
			// Skipping this call would stop the chain and the request would never be executed.
			var response = await nextFilter (request);
			// Runs after all later filters have processed the response, so filters see responses
			// in reverse order.
			this.FilterResponse (response);

			return response;
		}

		/// <summary>
		/// Filters the request. Called pre-execution.
		/// </summary>
		/// <param name="request">Request.</param>
		protected virtual void FilterRequest(Request request) {}

		/// <summary>
		/// Filters the response. Called post-execution
		/// </summary>
		/// <param name="response">Response.</param>
		protected virtual void FilterResponse(Response response) {}

	}
}
