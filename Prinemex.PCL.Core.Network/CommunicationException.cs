/*
 * Exception carrying a CommunicationExceptionCode. Its message is built from the code's numeric
 * value and the given text.
 */
using System;

namespace Prinemex.PCL.Core.Network {
	public class CommunicationException : Exception {
		private static readonly string MESSAGE_FORMAT = "Communication failed with {0}: '{1}'";

		/// <summary>
		/// Example: for code value n and message "timeout", the message reads "Communication failed
		/// with n: 'timeout'".
		/// </summary>
		public CommunicationException(CommunicationExceptionCode code, string message) : base (string.Format(CommunicationException.MESSAGE_FORMAT, (int)code, message)) {
			this.Code = code;
		}

		public CommunicationException(CommunicationExceptionCode code, string message, Exception innerException) : base (string.Format(CommunicationException.MESSAGE_FORMAT, (int)code, message), innerException) {
			this.Code = code;
		}

		public CommunicationExceptionCode Code { get; private set; }
	}
}
