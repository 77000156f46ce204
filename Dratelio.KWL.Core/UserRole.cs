namespace Dratelio.KWL.Core
{
	public enum UserRole
	{
		/// <summary>
		/// Values are explicit, so reordering members keeps them unchanged.
		/// </summary>
		None = 0x00,			// Not identified yet
		Administrator = 0x01,	// Dratelio customer service
		DratelioEmployee = 0x02,	// Dratelio employee
		Technician = 0x03,		// Technician (private, mandated, heating technician)
		Owner = 0x04,			// Apartment owner
		User = 0x05,			// Apartment dweller (living in the apartment)
		ServicePlatform = 0x06	// Service platform (sees the humidity limits read-only)
	}
}
