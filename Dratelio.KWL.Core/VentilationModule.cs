/*
 * Sets up the ventilation part of the container. Configure registers two kinds of converter per
 * business type: one to the ComplexValueEntity rows that the database value stores use, and one to
 * the wire transport that the remote manager sends. It also registers one dictionary of named
 * observable properties for each of three types, and the values implementation. Load resolves that
 * implementation, whose constructor binds its properties.
 */
using System;
using Newtonsoft.Json.Linq;
using Prinemex.PCL.Core.IoCLoader;
using TinyIoC;

namespace Dratelio.KWL.Core
{
    public class VentilationModule : IModule
    {
        public void Configure(TinyIoCContainer container)
        {
            // Value store
            container.Register<IConverter<Reference<VentilationLevel>, ComplexValueEntity>, ComplexValueEntityConverter<Reference<VentilationLevel>, JToken>>();
            // Names the entity converter for this business type together with the transport type,
            // ControlModeDataTransport, that it works through.
            container.Register<IConverter<ControlModeData, ComplexValueEntity>, ComplexValueEntityConverter<ControlModeData, ControlModeDataTransport>>();
            container.Register<IConverter<SeasonData, ComplexValueEntity>, ComplexValueEntityConverter<SeasonData, SeasonDataTransport>>();

            // Transporters
            container.Register<IConverter<Reference<VentilationLevel>, JToken>, ReferenceTransportConverter<VentilationLevel>>();
            container.Register<IConverter<ControlModeData, ControlModeDataTransport>, ControlModeDataTransportConverter>();
            container.Register<IConverter<SeasonData, SeasonDataTransport>, SeasonDataTransportConverter>();

            // Each call registers a fresh dictionary, so ResolveObservableProperty hands out one
            // shared instance per name for this type.
            container.RegisterObservableProperty<Reference<VentilationLevel>>();
            container.RegisterObservableProperty<ControlModeData>();
            container.RegisterObservableProperty<SeasonData>();

            container.Register<IVentilationValues, VentilationValuesImpl>();
        }

        /// <summary>
        /// There is no state to check for this module.
        /// </summary>
        public void CheckState(TinyIoCContainer container) { }

        /// <summary>
        /// Resolving the values registers their scope with the remote manager.
        /// </summary>
        public void Load(TinyIoCContainer container)
        {
            container.Resolve<IVentilationValues>();
        }
    }
}
