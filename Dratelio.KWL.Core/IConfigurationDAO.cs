using System;
using Prinemex.PCL.Core.Utils;

namespace Dratelio.KWL.Core
{
	/// <summary>
	/// Configuration data access object
	/// </summary>
	/// <remarks>
	/// The main purpose of an underlying configuration manager is to hold device specific configurations which 
	/// may
	/// - must not be changed during runtime and should survive an application restart
	/// - are not necessarily to be marked as seriously sensitive or theoretically non-serializable data
	/// </remarks>
	public interface IConfigurationDAO
	{
		/// <summary>
		/// Gets the requested string value. If the value does not exist, the result is undefined.
		/// Unless a default result is returned the result should be considered as undefined. 
		/// </summary>
		/// <returns>The requested value.</returns>
		string GetString(string name);

		/// <summary>
		/// Gets the requested string value. If the non nullable value does not exist, the result is null
		/// unless a default result is set.
		/// </summary>
		/// <returns>The requested value.</returns>
		string GetString(string name, string defaultResult);

		/// <summary>
		/// Saves the requested string value.
		/// </summary>
		void SetString(string name, string value);


		/// <summary>
		/// Gets the requested nullable int value. If the value does not exist, null is returned.
		/// </summary>
		/// <returns>The requested value.</returns>
		int? GetInt(string name);

		/// <summary>
		/// Gets the requested int value. If the non nullable value does not exist, defaultResult is returned.
		/// </summary>
		/// <returns>The requested value.</returns>
		int? GetInt(string name, int? defaultResult);

		/// <summary>
		/// Saves the requested nullable int value.
		/// </summary>
	     void SetInt(string name, int? value);


		/// <summary>
		/// Gets the requested nullable DateTime value. If the value does not exist, null is returned.
		/// </summary>
		/// <returns>The requested value.</returns>
		DateTime? GetDateTime(string name);

		/// <summary>
		/// Gets the requested DateTime value. If the non nullable value does not exist, defaultResult is returned.
		/// </summary>
		/// <returns>The requested value.</returns>
		DateTime? GetDateTime(string name, DateTime? defaultResult);

		/// <summary>
		/// Saves the requested nullable DateTime value.
		/// </summary>
		void SetDateTime(string name, DateTime? value);


		/// <summary>
		/// Deletes the configuration data for all keys.
		/// </summary>
		void DeleteAll();
	}
}
