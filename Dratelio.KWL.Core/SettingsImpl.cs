/*
 * Exposes device settings as observable values. Each one is resolved from the TinyIoC container by
 * a name in SettingNames and then registered with the remote manager under Scope.Settings. Eight
 * settings are strings that also travel as strings. The device type travels as a JToken inside
 * Reference<DeviceType>, and zone names map to ZoneNameTransport items. NameForZone and
 * ZoneNameById search the current zone-name list by id and fall back when the list is null or has
 * no match.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using TinyIoC;

namespace Dratelio.KWL.Core
{
    /// <summary>
    /// The string values, not the field names, are what get looked up; for example,
    /// EXTERNAL_MANUAL_URL resolves "Manual_link".
    /// </summary>
    public static class SettingNames
    {
        public static readonly string DEVICE_TYPE = "DeviceType";
        public static readonly string DEVICE_DESIGNATION = "DeviceDesignation";
        public static readonly string SERIAL_NUMBER = "SerialNumber";
        public static readonly string EXTERNAL_MANUAL_URL = "Manual_link";
        public static readonly string SERVICE_HOTLINE = "ServiceHotline";
        public static readonly string EMAIL = "EMail";
        public static readonly string CUSTOMER_ADDRESS = "CustomerAddress";
        public static readonly string ZONE_NAMES = "ZoneNames";
        public static readonly string PUSH_ID = "PushId";
        public static readonly string KwlLastChange = "KwlLastChange";
    }

    class SettingsImpl : ISettings
    {
        /// <summary>
        /// The fields keep the internal property type for registration, while the public getters
        /// expose the same objects as IObservableValue.
        /// </summary>
        private readonly IInternalObservableProperty<Reference<DeviceType>> _deviceType;
        private readonly IInternalObservableProperty<string> _deviceDesignation;
        private readonly IInternalObservableProperty<string> _serialNumber;
        private readonly IInternalObservableProperty<string> _externalManualURL;
        private readonly IInternalObservableProperty<string> _serviceHotline;
        private readonly IInternalObservableProperty<string> _email;
        private readonly IInternalObservableProperty<string> _pushId;
        private readonly IInternalObservableProperty<string> _kwlLastChange;
        private readonly IInternalObservableProperty<string> _customerAddress;
        private readonly IInternalObservableProperty<IEnumerable<ZoneName>> _zoneNames;

        public IObservableValue<Reference<DeviceType>> DeviceType { get { return _deviceType; } }
        public IObservableValue<string> DeviceDesignation { get { return _deviceDesignation; } }
        public IObservableValue<string> SerialNumber { get { return _serialNumber; } } 
        public IObservableValue<string> ExternalManualURL { get { return _externalManualURL; } }
        public IObservableValue<string> ServiceHotline { get { return _serviceHotline; } }
        public IObservableValue<string> EMail { get { return _email; } }
        public IObservableValue<string> PushId { get { return _pushId; } }
        public IObservableValue<string> KwlLastChange { get { return _kwlLastChange; } }
        public IObservableValue<string> CustomerAddress { get { return _customerAddress; } }
        public IObservableValue<IEnumerable<ZoneName>> ZoneNames { get { return _zoneNames; } }
        /// <summary>
        /// Each property is resolved and then registered immediately, so all ten are known to the
        /// remote manager once construction finishes.
        /// </summary>
        public SettingsImpl(TinyIoCContainer container, IInternalRemoteManager remoteManager)
        {
            _deviceType = container.ResolveObservableProperty<Reference<DeviceType>>(SettingNames.DEVICE_TYPE);
            // DeviceType is a value type wrapped in Reference and carried as a JToken, the pair
            // that ReferenceTransportConverter handles.
            remoteManager.Add<Reference<DeviceType>, JToken>(Scope.Settings, _deviceType);

            _deviceDesignation = container.ResolveObservableProperty<string>(SettingNames.DEVICE_DESIGNATION);
            // For plain strings the transport type is string as well, so the value goes over the
            // wire unchanged.
            remoteManager.Add<string, string>(Scope.Settings, _deviceDesignation);

            _serialNumber = container.ResolveObservableProperty<string>(SettingNames.SERIAL_NUMBER);
            remoteManager.Add<string, string>(Scope.Settings, _serialNumber);

            _externalManualURL = container.ResolveObservableProperty<string>(SettingNames.EXTERNAL_MANUAL_URL);
            remoteManager.Add<string, string>(Scope.Settings, _externalManualURL);

            _serviceHotline = container.ResolveObservableProperty<string>(SettingNames.SERVICE_HOTLINE);
            remoteManager.Add<string, string>(Scope.Settings, _serviceHotline);

            _email = container.ResolveObservableProperty<string>(SettingNames.EMAIL);
            remoteManager.Add<string, string>(Scope.Settings, _email);

            _customerAddress = container.ResolveObservableProperty<string>(SettingNames.CUSTOMER_ADDRESS);
            remoteManager.Add<string, string>(Scope.Settings, _customerAddress);

            _pushId = container.ResolveObservableProperty<string>(SettingNames.PUSH_ID);
            remoteManager.Add<string, string>(Scope.Settings, _pushId);

            _kwlLastChange = container.ResolveObservableProperty<string>(SettingNames.KwlLastChange);
            remoteManager.Add<string, string>(Scope.Settings, _kwlLastChange);
            
            _zoneNames = container.ResolveObservableProperty<IEnumerable<ZoneName>>(SettingNames.ZONE_NAMES);
            // Zone names travel as a sequence of ZoneNameTransport, one item per zone.
            remoteManager.Add<IEnumerable<ZoneName>, IEnumerable<ZoneNameTransport>>(Scope.Settings, _zoneNames);
        }

        /// <summary>
        /// Returns the NameValue of the first entry whose Id matches, so with duplicate ids the
        /// first one wins. A match with a null NameValue returns null, not the placeholder.
        /// </summary>
        public string NameForZone (int zoneId, string placeholder)
        {
            // The null-conditional handles a null property, and the following check handles a null
            // list. Either case falls through to the placeholder.
            var zoneNames = _zoneNames?.Value;

            if (zoneNames != null)
            {
                foreach (var item in zoneNames)
                {
                    if (item.Id == zoneId)
                    {
                        return item.NameValue;
                    }
                }
            }
            // With placeholder "Zone" and zoneId 1 this returns "Zone 1". A null placeholder gives
            // " 1", because concatenation treats null as empty.
            return placeholder + " " + zoneId;
        }

        /// <summary>
        /// Runs the same first-match search as NameForZone but returns the whole entry, or null
        /// when the list is missing or no id matches.
        /// </summary>
        public ZoneName ZoneNameById (int zoneId)
        {
            var zoneNames = _zoneNames?.Value;

            if (zoneNames != null)
            {
                foreach (var item in zoneNames)
                {
                    if (item.Id == zoneId)
                    {
                        return item;
                    }
                }
            }
            return null;
        }
    }
}
