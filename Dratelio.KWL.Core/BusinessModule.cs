using Prinemex.PCL.Core.Database;
using Prinemex.PCL.Core.IoCLoader;
using Prinemex.PCL.Core.Network;
using Prinemex.PCL.Core.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using TinyIoC;

namespace Dratelio.KWL.Core
{
    public class BusinessModule : IModule
    {
        public void Configure(TinyIoCContainer container)
        {
            // Activation
            container.Register<IInternalActivationManager, ActivationManagerImpl>();
            // The public interface resolves through the internal one and gets whatever lifetime
            // that registration has.
            container.Register<IActivationManager>((c, p) => c.Resolve<IInternalActivationManager>());

            // Authentication
            container.Register<IAuthenticationManager, AuthenticationManagerImpl>();

            // ContactInfo
            container.Register<IContactInfoManager, ContactInfoManager>();

            // Value store
            container.Register<IConverter<string, ComplexValueEntity>, ComplexValueEntityConverter<string>>();
            // JToken-backed references are stored through their transport form inside a
            // ComplexValueEntity.
            container.Register<IConverter<Reference<float>, ComplexValueEntity>, ComplexValueEntityConverter<Reference<float>, JToken>>();
            container.Register<IConverter<Reference<bool>, ComplexValueEntity>, ComplexValueEntityConverter<Reference<bool>, JToken>>();
            container.Register<IConverter<Reference<DateTime>, ComplexValueEntity>, ComplexValueEntityConverter<Reference<DateTime>, JToken>>();
            container.Register<IConverter<FloatMeasurements, ComplexValueEntity>, ComplexValueEntityConverter<FloatMeasurements, FloatMeasurementsTransport>>();
            container.Register<IConverter<Zones, ComplexValueEntity>, ComplexValueEntityConverter<Zones, ZonesTransport>>();
            container.Register<IConverter<Reference<DeviceType>, ComplexValueEntity>, ComplexValueEntityConverter<Reference<DeviceType>, JToken>>();
            container.Register<IConverter<RestrictedFloat, ComplexValueEntity>, ComplexValueEntityConverter<RestrictedFloat, RestrictedFloatTransport>>();

            // Transporters
            container.Register<IConverter<Reference<float>, JToken>, ReferenceTransportConverter<float>>();
            container.Register<IConverter<Reference<bool>, JToken>, ReferenceTransportConverter<bool>>();
            container.Register<IConverter<Reference<DateTime>, JToken>, ReferenceTransportConverter<DateTime>>();
            container.Register<IConverter<FloatMeasurements, FloatMeasurementsTransport>, FloatMeasurementsTransportConverter>();
            container.Register<IConverter<Zones, ZonesTransport>, ZonesTransportConverter>();
            container.Register<IConverter<Reference<DeviceType>, JToken>, ReferenceTransportConverter<DeviceType>>();
            container.Register<IConverter<RestrictedFloat, RestrictedFloatTransport>, RestrictedFloatTransportConverter>();
            container.Register<IConverter<string, string>, IdentityConverter<string>>();


            // Warning
            container.Register<IConverter<Warning, WarningTransport>, WarningTransportConverter>();
            // The list converter is resolved with the item converter registered above.
            container.Register<IConverter<IEnumerable<Warning>, IEnumerable<WarningTransport>>, EnumerableTransportConverter<Warning, WarningTransport>>();
            // Lets a warning list be kept in the database like the other value types.
            container.Register<IConverter<IEnumerable<Warning>, ComplexValueEntity>, ComplexValueEntityConverter<IEnumerable<Warning>, IEnumerable<WarningTransport>>>();

            //ZoneName
            container.Register<IConverter<ZoneName, ZoneNameTransport>, ZoneNameTransportConverter>();
            // Same pattern as the warnings: item, list, then entity converter.
            container.Register<IConverter<IEnumerable<ZoneName>, IEnumerable<ZoneNameTransport>>, EnumerableTransportConverter<ZoneName, ZoneNameTransport>>();
            container.Register<IConverter<IEnumerable<ZoneName>, ComplexValueEntity>, ComplexValueEntityConverter<IEnumerable<ZoneName>, IEnumerable<ZoneNameTransport>>>();

            // The factory expects named parameters "type" and "name"; a missing one throws on
            // lookup or cast. Each resolve builds a new store trio.
            container.Register(typeof(IValueStore<>), (c, p) =>
            {
                Type type = (Type)p["type"];
                string name = (string)p["name"];
                var productiveValueStore = CreateProductiveValueStore(c, type, name);
                // The memory store has no name, so it does not persist.
                var nonProductiveValueStore = CreateNonProductiveValueStore(type);
                return CreateProductiveFacadeValueStore(c, type, productiveValueStore, nonProductiveValueStore);
            });


            // Every value type used with a named observable property must be listed here; an
            // unlisted one cannot be resolved.
            container.RegisterObservableProperty<string>();
            container.RegisterObservableProperty<Reference<float>>();
            container.RegisterObservableProperty<Reference<bool>>();
            container.RegisterObservableProperty<Reference<DateTime>>();
            container.RegisterObservableProperty<FloatMeasurements>();
            container.RegisterObservableProperty<Zones>();
            container.RegisterObservableProperty<Reference<DeviceType>>();
            container.RegisterObservableProperty<RestrictedFloat>();
            container.RegisterObservableProperty<IEnumerable<Warning>>();
            container.RegisterObservableProperty<IEnumerable<ZoneName>>();

            // RemoteManager
            container.Register<IInternalRemoteManager, RemoteManagerImpl>();
            // Same forwarding pattern as the activation manager.
            container.Register<IRemoteManager>((c, p) => c.Resolve<IInternalRemoteManager>());

            // Measurements
            container.Register<ITemperatures, TemperaturesImpl>();
            container.Register<IHumidity, HumidityImpl>();
            container.Register<ISensors, SensorsImpl>();
            container.Register<IReservoir, ReservoirImpl>();
            container.Register<ISettings, SettingsImpl>();

            // Warnings
            container.Register<IWarnings, WarningsImpl>();
        }

        /// <summary>
        /// Runs before Load; without a data directory the database path cannot be built.
        /// </summary>
        public void CheckState(TinyIoCContainer container)
        {
            Preconditions.CheckState(container.CanResolve<IPlatformConfiguration>(), "You have to register an implementation of IPlatformConfiguration.");
            Preconditions.CheckState(!string.IsNullOrEmpty(container.Resolve<IPlatformConfiguration>().DataDirectory), "You have to provide a data directory specific for the platform.");
        }

        /// <summary>
        /// Resolving these managers has side effects: their constructors register their scopes with
        /// the remote manager.
        /// </summary>
        public void Load(TinyIoCContainer container)
        {
            // This uses the global container rather than the parameter; both are the same only
            // when loaded through CoreLoader.
            var communicationManager = TinyIoCContainer.Current.Resolve<ICommunicationManager>();

            // Measurements register data snapshots
            var temperatures = container.Resolve<ITemperatures>();
            var humidity = container.Resolve<IHumidity>();
            var sensors = container.Resolve<ISensors>();
            var reservoir = container.Resolve<IReservoir>();
            var settings = container.Resolve<ISettings>();
            var warnings = container.Resolve<IWarnings>();

            // Enable auto-activation: the authentication manager adds itself as a request filter,
            // so requests can trigger activation automatically.
            var authenticationManager = TinyIoCContainer.Current.Resolve<IAuthenticationManager>();
        }


        /// <summary>
        /// Initiate a productive value store. If the IValueStore is resolved using TinyIOC, this method is called
        /// and thus a new instance of the value store is returned.
        /// <param name="c">The container we were resolved from.</param>
        /// <param name="valueType">The type of the value store.</param>
        /// <param name="valueName">The unique name that identifies the value in the persistance storage.</param>
        /// </summary>
        /// <returns>A new productive value store.</returns>
        private static object CreateProductiveValueStore(TinyIoCContainer c, Type valueType, string valueName)
        {
            // Builds DBValueStore of the value type through reflection, because the value type is
            // only known at run time.
            Type type = typeof(DBValueStore<>);
            type = type.MakeGenericType(valueType);
            Type converterType = typeof(IConverter<,>);
            // The converter for the value type into ComplexValueEntity must be registered, or
            // Resolve throws.
            converterType = converterType.MakeGenericType(valueType, typeof(ComplexValueEntity));
            var entityDAO = c.Resolve<IEntityDAO>();
            var converter = c.Resolve(converterType);
            // The order must match the DBValueStore constructor: DAO, converter, name.
            object[] args = new object[] { entityDAO, converter, valueName };
            return Activator.CreateInstance(type, args);
        }

        /// <summary>
        /// Initiate a non productive value store. If the IValueStore is resolved using TinyIOC, this method is called
        /// and thus a new instance of the value store is returned.
        /// </summary>
        /// <param name="valueType">The type of the value store.</param>
        /// <returns>A new non productive value store.</returns>
        private static object CreateNonProductiveValueStore(Type valueType)
        {
            // Creates an empty in-memory store with a parameterless constructor.
            Type type = typeof(MemoryValueStore<>);
            type = type.MakeGenericType(valueType);
            object[] args = new object[] { };
            return Activator.CreateInstance(type, args);
        }

        /// <summary>
        /// Initiate a facade value store. If the IValueStore is resolve using TinyIOC, this method is called
        /// and thus a new instance of the value store is returned.
        /// </summary>
        /// <param name="c">The container we were resolved from.</param>
        /// <param name="valueType">The type of the value store.</param>
        /// <param name="productiveValueStore">The productive value store that should hold the value.</param>
        /// <param name="nonProductiveValueStore">The none productive value store that should be a copy of the productive one.</param>
        /// <returns>The created facade value store.</returns>
        private static object CreateProductiveFacadeValueStore(TinyIoCContainer c, Type valueType, object productiveValueStore, object nonProductiveValueStore)
        {
            Type type = typeof(ProductiveFacadeValueStore<>).MakeGenericType(valueType);
            var platformConfiguration = c.Resolve<IPlatformConfiguration>();
            // The arguments must match the facade constructor order: configuration, productive
            // store, non-productive store.
            object[] args = new object[] { platformConfiguration, productiveValueStore, nonProductiveValueStore };
            return Activator.CreateInstance(type, args);
        }
    }
}
