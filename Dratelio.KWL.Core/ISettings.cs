/*
 * Device identity, contact and push settings, each a read-only observable value, plus the
 * observable list of zone names.
 */
using System.Collections.Generic;

namespace Dratelio.KWL.Core
{
	public interface ISettings
	{
		IObservableValue<Reference<DeviceType>> DeviceType { get; }
		IObservableValue<string> DeviceDesignation { get; }
		IObservableValue<string> SerialNumber { get; }
		IObservableValue<string> ExternalManualURL { get; }
		IObservableValue<string> ServiceHotline { get; }
		IObservableValue<string> EMail { get; }
		IObservableValue<string> CustomerAddress { get; }
		IObservableValue<string> PushId { get; }
		IObservableValue<string> KwlLastChange { get; }
		IObservableValue<IEnumerable<ZoneName>> ZoneNames { get; }
		/// <summary>
		/// Both zone lookups take a zone id, and this one also takes a placeholder string alongside
		/// it.
		/// </summary>
		string NameForZone(int zoneId, string placeholder);
		ZoneName ZoneNameById(int zoneId);
	}
}
