using Prinemex.PCL.Core.Database;

namespace Dratelio.KWL.Core
{
    /// <summary>
    /// Keeps the value as one ComplexValue row whose Id is the property name; a null value deletes
    /// the row.
    /// </summary>
    internal class DBValueStore<T> : IValueStore<T>
    {
        private readonly IEntityDAO _entityDAO;
        private readonly IConverter<T, ComplexValueEntity> _converter;
        private readonly string _name;

        public DBValueStore(IEntityDAO entityDAO, IConverter<T, ComplexValueEntity> converter, string name)
        {
            _entityDAO = entityDAO;
            _converter = converter;
            _name = name;
        }

        public void Save(T value)
        {
            var entity = _converter.ConvertForth(value);
            if (entity == null)
            {
                _entityDAO.Delete<string, ComplexValueEntity>(_name);
                return;
            }

            entity.Id = _name;
            _entityDAO.Save(entity);
        }

        public T Load()
        {
            return _converter.ConvertBack(_entityDAO.Get<string, ComplexValueEntity>(_name));
        }
    }

    /// <summary>
    /// Keeps the value in memory only; it starts empty.
    /// </summary>
    internal class MemoryValueStore<T> : IValueStore<T>
    {
        private T _value;

        public void Save(T value)
        {
            _value = value;
        }

        public T Load()
        {
            return _value;
        }
    }

    /// <summary>
    /// Hands the value on unchanged in both directions.
    /// </summary>
    internal class IdentityConverter<T> : IConverter<T, T>
    {
        public T ConvertForth(T value)
        {
            return value;
        }

        public T ConvertBack(T value)
        {
            return value;
        }
    }
}
