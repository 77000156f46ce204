/*
 * Remote manager that also registers a property under a load Scope.
 */
namespace Dratelio.KWL.Core
{
	internal interface IInternalRemoteManager : IRemoteManager
	{
		void Add<TBusiness, TTransport> (Scope scope, IInternalObservableProperty<TBusiness> property);
	}
}
