/*
 * Keeps a list of bindings, each of which ties an observable property to a scope and to the
 * converter between its business and transport types. Add stores a binding and subscribes to the
 * property's ValueTriedToSet. On a TrySet, the wish is converted and PUT for its scope, and the
 * value is set locally only once the request completes. LoadAsync picks the bindings of a scope,
 * GETs that scope once and assigns each value found in the JSON object, which raises ValueChanged.
 * The list is guarded by a lock, so Add and LoadAsync never touch it at the same time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Prinemex.PCL.Core.Network;
using Prinemex.PCL.Core.Utils;
using TinyIoC;

namespace Dratelio.KWL.Core
{
    /// <summary>
    /// Binds named properties to scopes. Loading a scope sends one request and sets every bound
    /// property whose name is in the answer; a TrySet sends one set request and then sets the value,
    /// or reports the failure. Load failures are logged, never thrown.
    /// </summary>
    internal class RemoteManagerImpl : IInternalRemoteManager
    {
        /// <summary>
        /// Lets bindings of different generic types share one list; loading needs only the scope,
        /// the name and a way to apply a JSON token.
        /// </summary>
        private interface IBinding
        {
            Scope Scope { get; }
            string Name { get; }
            void Load(JToken token);
        }

        private class Binding<TBusiness, TTransport> : IBinding
        {
            private readonly IInternalObservableProperty<TBusiness> _property;
            private readonly IConverter<TBusiness, TTransport> _converter;

            public Binding(Scope scope, IInternalObservableProperty<TBusiness> property, IConverter<TBusiness, TTransport> converter)
            {
                Scope = scope;
                _property = property;
                _converter = converter;
            }

            public Scope Scope { get; private set; }

            /// <summary>
            /// The JSON key is the property's name, so VentilationValueNames.CONTROL_MODE reads the
            /// key "ControlModeData".
            /// </summary>
            public string Name { get { return _property.Name; } }

            /// <summary>
            /// ToObject throws on a token that does not fit TTransport; LoadAsync catches it, and
            /// the loop stops there, so later bindings of the same answer keep their values.
            /// </summary>
            public void Load(JToken token)
            {
                // A JSON null clears the value without asking the converter, which expects a value.
                _property.Value = token.Type == JTokenType.Null ? default(TBusiness) : _converter.ConvertBack(token.ToObject<TTransport>());
            }
        }

        private readonly TinyIoCContainer _container;
        private readonly ICommunicationManager _communicationManager;
        private readonly List<IBinding> _bindings = new List<IBinding>();

        public RemoteManagerImpl(TinyIoCContainer container, ICommunicationManager communicationManager)
        {
            _container = container;
            _communicationManager = communicationManager;
        }

        public void Add<TBusiness, TTransport>(Scope scope, IInternalObservableProperty<TBusiness> property)
        {
            // The converter is resolved before the lock, so a converter that cannot be resolved
            // makes Add throw, and nothing is bound.
            var converter = _container.Resolve<IConverter<TBusiness, TTransport>>();
            lock (_bindings)
            {
                _bindings.Add(new Binding<TBusiness, TTransport>(scope, property, converter));
            }

            // Each Add attaches its own handler. The async lambda lets TrySet return before the
            // request has finished.
            property.ValueTriedToSet += async (sender, e) =>
            {
                try
                {
                    // The body carries only this one property, not the whole scope.
                    var properties = new PropertiesTransport { { property.Name, converter.ConvertForth(e.Data) } };
                    await _communicationManager.RequestAsync(new SetPropertiesRequest(scope, properties));
                    // The local value, and its ValueChanged, change only after the request
                    // succeeded.
                    property.Value = e.Data;
                }
                catch (Exception exception)
                {
                    // The catch also takes exceptions from conversion and from ValueChanged
                    // listeners, which run after the value was already saved.
                    property.NotifyTrySetFailed(e.Data, exception);
                }
            };
        }

        public async Task LoadAsync(Scope scope)
        {
            List<IBinding> bindings;
            lock (_bindings)
            {
                // The copy lets the lock be released before the await; Scope.All selects every
                // binding.
                bindings = _bindings.Where(binding => scope == Scope.All || binding.Scope == scope).ToList();
            }

            // A scope without properties, None among them, has nothing to load.
            if (bindings.Count == 0)
            {
                return;
            }

            try
            {
                // The scope becomes the lower-case URL segment, so Scope.All requests
                // "/api/mobile/all".
                var response = await _communicationManager.RequestResponseAsync(new LoadPropertiesRequest(scope));
                // An answer that is no JSON object, such as an array, leaves every value
                // unchanged.
                var data = response.Data as JObject;
                if (data == null)
                {
                    return;
                }

                foreach (var binding in bindings)
                {
                    // The indexer gives null for a missing key, and such a property is skipped; a
                    // key that is present with null gives a Null token, which the binding turns
                    // into the default value.
                    var token = data[binding.Name];
                    if (token != null)
                    {
                        binding.Load(token);
                    }
                }
            }
            catch (Exception exception)
            {
                // The failure is logged here and never rethrown to the caller.
                this.ErrorLog(string.Format("Loading scope {0} failed.", scope), exception);
            }
        }
    }
}
