/*
 * Two-way mapping between a business type and its transport form.
 */
namespace Dratelio.KWL.Core
{
	public interface IConverter<TBusiness, TTransport>
	{
		TTransport ConvertForth (TBusiness value);
		TBusiness ConvertBack (TTransport value);
	}
}
