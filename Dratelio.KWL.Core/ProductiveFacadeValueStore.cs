/*
 * Chooses between a productive and a non-productive value store by
 * IPlatformConfiguration.ProductiveMode, which is read again on every Save and Load. A value saved
 * in one mode is written only to that mode's store. After the mode switches, Load reads the other
 * store and does not see that value.
 */
namespace Dratelio.KWL.Core
{
    class ProductiveFacadeValueStore<T> : IValueStore<T>
    {
        private readonly IPlatformConfiguration _platformConfiguration;
        private readonly IValueStore<T> _productiveValueStore;
        private readonly IValueStore<T> _nonProductiveValueStore;

        private IValueStore<T> Current { get { return _platformConfiguration.ProductiveMode ? _productiveValueStore : _nonProductiveValueStore; } }

        public ProductiveFacadeValueStore(IPlatformConfiguration _platformConfiguration, IValueStore<T> _productiveValueStore, IValueStore<T> _nonProductiveValueStore)
        {
            this._platformConfiguration = _platformConfiguration;
            this._productiveValueStore = _productiveValueStore;
            this._nonProductiveValueStore = _nonProductiveValueStore;
        }

        public void Save(T value)
        {
            // The target store is picked at call time, so a Save is not mirrored into the other
            // store.
            Current.Save(value);
        }

        public T Load()
        {
            return Current.Load();
        }
    }
}
