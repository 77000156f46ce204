/*
 * Callbacks for EntityExtensions.Traverse. BeginVisit and EndVisit bracket each entity; the Member
 * and CollectionMember pairs bracket each child reached through a single or collection
 * relationship. A false return from any Begin method stops descent at that point.
 */
using System.Reflection;

namespace Prinemex.PCL.Core.Database
{
    using SQLiteNetExtensions.Attributes;

    public interface IEntityVisitor
    {
        bool BeginVisit(object entity);

        void EndVisit(object entity);

        bool BeginVisitMember(object parent, object child, PropertyInfo property, RelationshipAttribute attribute);

        void EndVisitMember(object parent, object child, PropertyInfo property, RelationshipAttribute attribute);

        bool BeginVisitCollectionMember(object parent, object child, PropertyInfo property, RelationshipAttribute attribute);

        void EndVisitCollectionMember(object parent, object child, PropertyInfo property, RelationshipAttribute attribute);
    }
}
