/*
 * Holds the ventilation values as observable properties. The constructor resolves each property by
 * its name from the container, so every resolver of that name gets the same instance. It then
 * binds the property to the remote manager under Scope.Ventilation with its transport type, so a
 * single LoadAsync(Scope.Ventilation) fills all eight from one answer. Three of them are exposed
 * as IObservableProperty and five as IObservableValue.
 */
using System;
using Newtonsoft.Json.Linq;
using TinyIoC;

namespace Dratelio.KWL.Core
{
    /// <summary>
    /// Each name is both the JSON key in the ventilation answer and the name passed to the
    /// property's value store.
    /// </summary>
    public static class VentilationValueNames
    {
        public static readonly string VENTILATION_LEVEL = "VentilationLevel";
        public static readonly string FLOW_RATE = "FlowRate";
        /// <summary>
        /// The value differs from the constant's name, and it is the value that must match the
        /// service's key.
        /// </summary>
        public static readonly string CONTROL_MODE = "ControlModeData";
        public static readonly string SAVED_ENERGY = "SavedEnergy";
        public static readonly string SEASON = "Season";
        public static readonly string DEVICE_FILTER_DUE_DATE = "DeviceFilterDueDate";
        public static readonly string ROOM_FILTER_DUE_DATE = "RoomFilterDueDate";
        public static readonly string EXTERNAL_FILTER_DUE_DATE = "ExternalFilterDueDate";
    }

    /// <summary>
    /// The ventilation values, all synced under the Ventilation scope.
    /// </summary>
    class VentilationValuesImpl : IVentilationValues
    {
        /// <summary>
        /// The fields keep the internal type that the remote manager needs; the public getters hand
        /// out the same instances through narrower interfaces.
        /// </summary>
        private readonly IInternalObservableProperty<FloatMeasurements> _flowRate;
        private readonly IInternalObservableProperty<Reference<VentilationLevel>> _ventilationLevel;
        private readonly IInternalObservableProperty<ControlModeData> _controlMode;
        private readonly IInternalObservableProperty<FloatMeasurements> _savedEnergy;
        private readonly IInternalObservableProperty<SeasonData> _season;
        private readonly IInternalObservableProperty<Reference<DateTime>> _deviceFilterDueDate;
        private readonly IInternalObservableProperty<Reference<DateTime>> _roomFilterDueDate;
        private readonly IInternalObservableProperty<Reference<DateTime>> _externalFilterDueDate;

        public IObservableValue<FloatMeasurements> FlowRate { get { return _flowRate; } }
        public IObservableProperty<Reference<VentilationLevel>> VentilationLevel { get { return _ventilationLevel; } }
        public IObservableProperty<ControlModeData> ControlMode { get { return _controlMode; } }
        public IObservableValue<FloatMeasurements> SavedEnergy { get { return _savedEnergy; } }
        public IObservableProperty<SeasonData> Season { get { return _season; } }
        public IObservableValue<Reference<DateTime>> DeviceFilterDueDate { get { return _deviceFilterDueDate; } }
        public IObservableValue<Reference<DateTime>> RoomFilterDueDate { get { return _roomFilterDueDate; } }
        public IObservableValue<Reference<DateTime>> ExternalFilterDueDate { get { return _externalFilterDueDate; } }

        /// <summary>
        /// The converter for each pair must be resolvable when this runs, because Add resolves it
        /// at once; the order of the calls is the order in which the bindings are applied on a
        /// load.
        /// </summary>
        public VentilationValuesImpl(TinyIoCContainer container, IInternalRemoteManager remoteManager)
        {
            _flowRate = container.ResolveObservableProperty<FloatMeasurements>(VentilationValueNames.FLOW_RATE);
            // The flow rate and the saved energy share a type and differ only by name, and each
            // name gets its own instance and store.
            remoteManager.Add<FloatMeasurements, FloatMeasurementsTransport>(Scope.Ventilation, _flowRate);

            _ventilationLevel = container.ResolveObservableProperty<Reference<VentilationLevel>>(VentilationValueNames.VENTILATION_LEVEL);
            // The level travels as raw JSON, converted by the ReferenceTransportConverter
            // registered in the module.
            remoteManager.Add<Reference<VentilationLevel>, JToken>(Scope.Ventilation, _ventilationLevel);

            _controlMode = container.ResolveObservableProperty<ControlModeData>(VentilationValueNames.CONTROL_MODE);
            // Whole control-mode data, including the time program, is sent and loaded as one
            // ControlModeDataTransport under a single key.
            remoteManager.Add<ControlModeData, ControlModeDataTransport>(Scope.Ventilation, _controlMode);

            _savedEnergy = container.ResolveObservableProperty<FloatMeasurements>(VentilationValueNames.SAVED_ENERGY);
            remoteManager.Add<FloatMeasurements, FloatMeasurementsTransport>(Scope.Ventilation, _savedEnergy);

            _season = container.ResolveObservableProperty<SeasonData>(VentilationValueNames.SEASON);
            // Season, bypass and antifreeze arrive together as one SeasonDataTransport.
            remoteManager.Add<SeasonData, SeasonDataTransport>(Scope.Ventilation, _season);

            _deviceFilterDueDate = container.ResolveObservableProperty<Reference<DateTime>>(VentilationValueNames.DEVICE_FILTER_DUE_DATE);
            // All three filter due dates use the same types and converter and are told apart only
            // by their keys.
            remoteManager.Add<Reference<DateTime>, JToken>(Scope.Ventilation, _deviceFilterDueDate);

            _roomFilterDueDate = container.ResolveObservableProperty<Reference<DateTime>>(VentilationValueNames.ROOM_FILTER_DUE_DATE);
            remoteManager.Add<Reference<DateTime>, JToken>(Scope.Ventilation, _roomFilterDueDate);

            _externalFilterDueDate = container.ResolveObservableProperty<Reference<DateTime>>(VentilationValueNames.EXTERNAL_FILTER_DUE_DATE);
            remoteManager.Add<Reference<DateTime>, JToken>(Scope.Ventilation, _externalFilterDueDate);
        }
    }
}
