/*
 * Abstract request description that only subclasses can fill in. A URL template is combined with
 * arguments, and the content object is kept as given.
 */
namespace Prinemex.PCL.Core.Network {
	/// <summary>
	/// Request structure
	/// </summary>
	public abstract class Request {
		protected Request() {
		}

		public RequestType Type { get; protected set; }
		public string UrlTemplate { get; protected set; }
		public object[] Arguments { get; protected set; }
		public object Content { get; protected set; }
	}

	public abstract class Request<T> : Request {
		protected Request() {
		}
	}
}
