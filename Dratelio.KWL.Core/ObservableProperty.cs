using System;
using System.Collections.Generic;
using Prinemex.PCL.Core.Utils;
using TinyIoC;

namespace Dratelio.KWL.Core
{
    /// <summary>
    /// A named value read and written through its store on every access, so a switch of the
    /// productive mode takes effect at once. TrySet only announces the wish; whoever handles
    /// ValueTriedToSet sets the value or reports the failure.
    /// </summary>
    internal class ObservableProperty<T> : IInternalObservableProperty<T>
    {
        private readonly IValueStore<T> _store;

        public event EventHandler<EventArgs<T>> ValueChanged;
        public event EventHandler<EventArgs<T>> ValueTriedToSet;
        public event EventHandler<TrySetFailedEventArgs<T>> TrySetFailed;

        public ObservableProperty(string name, IValueStore<T> store)
        {
            Name = name;
            _store = store;
        }

        public string Name { get; private set; }

        public T Value
        {
            get { return _store.Load(); }
            set
            {
                _store.Save(value);
                ValueChanged?.Invoke(this, new EventArgs<T>(value));
            }
        }

        public void TrySet(T value)
        {
            ValueTriedToSet?.Invoke(this, new EventArgs<T>(value));
        }

        public void NotifyTrySetFailed(T value, Exception cause)
        {
            TrySetFailed?.Invoke(this, new TrySetFailedEventArgs<T>(value, cause));
        }
    }

    /// <summary>
    /// The value that could not be set, and why.
    /// </summary>
    public class TrySetFailedEventArgs<T> : EventArgs
    {
        public TrySetFailedEventArgs(T value, Exception cause)
        {
            Value = value;
            Cause = cause;
        }

        public T Value { get; private set; }

        public Exception Cause { get; private set; }
    }

    internal static class ObservablePropertyExtensions
    {
        /// <summary>
        /// Makes named properties of the value type resolvable; each name gets one instance.
        /// </summary>
        public static void RegisterObservableProperty<T>(this TinyIoCContainer container)
        {
            container.Register<IDictionary<string, IInternalObservableProperty<T>>>(new Dictionary<string, IInternalObservableProperty<T>>());
        }

        public static IInternalObservableProperty<T> ResolveObservableProperty<T>(this TinyIoCContainer container, string name)
        {
            var properties = container.Resolve<IDictionary<string, IInternalObservableProperty<T>>>();
            lock (properties)
            {
                IInternalObservableProperty<T> property;
                if (!properties.TryGetValue(name, out property))
                {
                    var store = container.Resolve<IValueStore<T>>(new NamedParameterOverloads { { "type", typeof(T) }, { "name", name } });
                    property = new ObservableProperty<T>(name, store);
                    properties[name] = property;
                }
                return property;
            }
        }
    }
}
