/*
 * Stores typed configuration values as text rows, one per key, through the generic entity DAO.
 * Each getter reads the row and parses its text, and each setter formats with the invariant
 * culture before saving. A null value on any setter deletes the row, so "no row" and "null" mean
 * the same thing. Integers and dates come back through invariant parsing, and dates use the
 * round-trip format so that their Kind survives a save and load.
 */
using System;
using System.Globalization;
using Prinemex.PCL.Core.Database;
using SQLite.Net.Attributes;

namespace Dratelio.KWL.Core
{
    /// <summary>
    /// One row per configuration key, with the value as text.
    /// </summary>
    [Table("Configuration")]
    internal class ConfigurationEntity : IEntity<string>
    {
        [PrimaryKey]
        public string Id { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// Keeps configuration values as text rows; setting null removes the key.
    /// </summary>
    internal class ConfigurationDAOImpl : IConfigurationDAO
    {
        private readonly IEntityDAO _entityDAO;

        public ConfigurationDAOImpl(IEntityDAO entityDAO)
        {
            _entityDAO = entityDAO;
        }

        public string GetString(string name)
        {
            // A missing row gives null through the null-conditional operator, never an exception.
            return _entityDAO.Get<string, ConfigurationEntity>(name)?.Value;
        }

        public string GetString(string name, string defaultResult)
        {
            // The default is used only when no row exists; a stored empty string is returned as it
            // is.
            return GetString(name) ?? defaultResult;
        }

        public void SetString(string name, string value)
        {
            // Deleting instead of saving null keeps the table free of null values, so a later
            // GetString returns null, not an empty text.
            if (value == null)
            {
                _entityDAO.Delete<string, ConfigurationEntity>(name);
                return;
            }

            _entityDAO.Save(new ConfigurationEntity { Id = name, Value = value });
        }

        public int? GetInt(string name)
        {
            var value = GetString(name);
            // int.Parse throws a FormatException on text that is no integer, for example text
            // stored under the same key by SetString; SetInt(name, 42) stores "42", which reads
            // back as 42.
            return value == null ? (int?)null : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public int? GetInt(string name, int? defaultResult)
        {
            return GetInt(name) ?? defaultResult;
        }

        public void SetInt(string name, int? value)
        {
            SetString(name, value?.ToString(CultureInfo.InvariantCulture));
        }

        public DateTime? GetDateTime(string name)
        {
            var value = GetString(name);
            // RoundtripKind restores the Kind that the "o" format wrote, so a value saved with
            // Kind Utc, whose text ends in "Z", loads again as Utc.
            return value == null ? (DateTime?)null : DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        public DateTime? GetDateTime(string name, DateTime? defaultResult)
        {
            return GetDateTime(name) ?? defaultResult;
        }

        public void SetDateTime(string name, DateTime? value)
        {
            SetString(name, value?.ToString("o", CultureInfo.InvariantCulture));
        }

        public void DeleteAll()
        {
            // This removes every key at once, and afterwards each getter returns its default.
            _entityDAO.DeleteAll<ConfigurationEntity>();
        }
    }
}
