using System;

namespace Prinemex.PCL.Core.Utils
{
    /// <summary>
    /// Outcome of a business operation: success, or the exception that made it fail.
    /// </summary>
    public class BusinessResult
    {
        public static readonly BusinessResult Success = new BusinessResult(null);

        public BusinessResult(Exception exception)
        {
            Exception = exception;
        }

        public static BusinessResult FromFailure(Exception exception)
        {
            return new BusinessResult(exception);
        }

        public Exception Exception { get; private set; }

        public bool IsFaulted
        {
            get { return Exception != null; }
        }
    }
}
