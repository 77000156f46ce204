/*
 * Runs a request through the listed filters in index order and then through the final handler.
 * Each filter gets a continuation that calls the filter at the next index, so filter 0 sees the
 * request first and the response last. A filter that never calls its continuation stops the chain
 * there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Prinemex.PCL.Core.Network {
	/// <summary>
	/// Communication filter chain
	/// </summary>
	public class CommunicationFilterChain : List<ICommunicationFilter>, ICommunicationFilterAccess {
		private readonly ICommunicationFilterAccess _last;

		public CommunicationFilterChain(ICommunicationFilterAccess last) {
			this._last = last;
		}

		public async Task<Response> FilterAsync(Request request) {
			if (this.Count > 0)
				return await this.ApplyNextFilter (request, 0);
			else
				return await this._last.FilterAsync (request);
		}

		private async Task<Response> ApplyNextFilter(Request request, int index) {
			if (index >= this.Count) {
				return await this._last.FilterAsync (request);
			} else {
				// Each lambda captures its own index. Calling the continuation again therefore
				// reruns the rest of the chain from that point.
				return await this [index].FilterAsync (request, (r) => this.ApplyNextFilter (r, index + 1));
			}
		}
	}
}
