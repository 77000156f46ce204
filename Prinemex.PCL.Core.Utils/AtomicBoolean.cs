/*
 * Wraps a bool behind a private lock, so that each read, write and compare-and-set runs as one
 * step with respect to other threads.
 */
namespace Prinemex.PCL.Core.Utils
{
    public class AtomicBoolean
    {
        private bool _value;
        private readonly object _lock = new object();

        public AtomicBoolean (bool initialValue)
        {
            _value = initialValue;
        }

        public bool Value
        {
            get {
                lock (_lock) {
                    return _value;
                }
            }

            set {
                lock (_lock) {
                    _value = value;
                }
            }
        }

        /// <summary>
        /// The check and the write happen under the same lock. If two threads both pass expected
        /// false and update true, only one of them gets true back.
        /// </summary>
        public bool CompareAndSet(bool expected, bool update)
        {
            lock (_lock) {
                if (_value == expected) {
                    _value = update;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
