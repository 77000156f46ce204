/*
 * Scripts fake backend replies for the demo mode. Each method resolves the in-memory communication
 * client from the TinyIoC container and queues an HTTP status on it, sometimes with a payload.
 * Accept and Reject queue bare OK or BadRequest statuses. Change packs name/value pairs into a
 * properties transport sent with OK. LoadDemoData walks the scopes in a fixed order: for each one
 * it queues the matching demo values from DemoData, then asks the remote manager to load that
 * scope.
 */
using Dratelio.KWL.Core;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using TinyIoC;

namespace Dratelio.KWL.Droid.CoreHelper
{

    public class Backend
    {
        public static void Reject()
        {
            Accept(false);
        }

        public static void Accept()
        {
            Accept(true);
        }

        /// <summary>
        /// Both parameterless wrappers lead here: true queues 200 OK and false queues 400
        /// BadRequest, with no body either way.
        /// </summary>
        public static void Accept(bool succeed)
        {
            var service = TinyIoCContainer.Current.Resolve<MemoryCommunicationClient>();

            if (succeed)
            { service.EnqueueResponse(HttpStatusCode.OK); }
            else
            { service.EnqueueResponse(HttpStatusCode.BadRequest); }
        }

        /// <summary>
        /// Change a single demo prop.
        /// </summary>
        /// <param name="name">Prop name.</param>
        /// <param name="value">Prop value.</param>
        public static void Change(string name, Object value)
        {
            // Wraps the single pair so it takes the same transport path as a batch.
            Change(new KeyValuePair<string, object>(name, value));
        }

        /// <summary>
        /// Change demo props.
        /// </summary>
        /// <param name="changes">Pairs of prop name and value.</param>
        public static void Change(params KeyValuePair<string, object>[] changes)
        {
            var service = TinyIoCContainer.Current.Resolve<MemoryCommunicationClient>();

            var transport = new PropertiesTransport();
            foreach (KeyValuePair<string, object> change in changes)
            {
                transport.Add(change.Key, change.Value);
            }
            // An empty changes array still queues an OK response, just with an empty properties
            // transport.
            service.EnqueueResponse(HttpStatusCode.OK, transport);
        }

        public static void LoginActivation(bool success)
        {
            // A failed activation carries no payload and reuses Reject, so it queues BadRequest;
            // success answers OK with a fixed string body instead of a properties transport.
            if (success)
            {
                var service = TinyIoCContainer.Current.Resolve<MemoryCommunicationClient>();

                service.EnqueueResponse(HttpStatusCode.OK, "seeeeeecreeeeeet");
            }
            else
            {
                Reject();
            }
        }

        public static async Task LoadDemoData(DeviceType type)
        {
            var manager = TinyIoCContainer.Current.Resolve<IRemoteManager>();

            // Only PHK gets the PHK settings; every other device type falls back to the WS
            // settings.
            var settingsChanges = type == DeviceType.PHK ? DemoData.SettingsPHKValues() : DemoData.SettingsWSValues();
            // Each scope queues its values first and only then awaits the load, so a response is
            // already waiting on the in-memory client when the manager loads that scope; the same
            // pairs are then handed on for logging.
            Change(settingsChanges);
            await manager.LoadAsync(Scope.Settings);
            ToConsoleLogWithYou(settingsChanges);

            // Ventilation values take the device type because the control mode entry is built from
            // it.
            var ventilationChanges = DemoData.VentilationValues(type);
            Change(ventilationChanges);
            await manager.LoadAsync(Scope.Ventilation);
            ToConsoleLogWithYou(ventilationChanges);

            var temperatureChanges = DemoData.TemperatureValues();
            Change(temperatureChanges);
            await manager.LoadAsync(Scope.Temperature);
            ToConsoleLogWithYou(temperatureChanges);

            var humidityChanges = DemoData.HumidityValues();
            Change(humidityChanges);
            await manager.LoadAsync(Scope.Humidity);
            ToConsoleLogWithYou(humidityChanges);

            var reservoirChanges = DemoData.ReservoirValues();
            Change(reservoirChanges);
            await manager.LoadAsync(Scope.Reservoir);
            ToConsoleLogWithYou(reservoirChanges);

            var sensorChanges = DemoData.SensorValues();
            Change(sensorChanges);
            await manager.LoadAsync(Scope.Sensors);
            ToConsoleLogWithYou(sensorChanges);

            // run late since all other data may have been set into the model
            var warnings = DemoData.DemoWarnings();
            Change(warnings);
            await manager.LoadAsync(Scope.Warnings);
            ToConsoleLogWithYou(warnings);
        }


        /// <summary>
        /// Rebuilds the same properties transport that Change queues and serializes it to JSON with
        /// Json.NET into a local string.
        /// </summary>
        public static void ToConsoleLogWithYou(System.Collections.Generic.KeyValuePair<string, object>[] changes)
        {
            var transport = new PropertiesTransport();
            foreach (KeyValuePair<string, object> change in changes)
            {
                transport.Add(change.Key, change.Value);
            }

            var test = Newtonsoft.Json.JsonConvert.SerializeObject(transport);
        }
    }
}
