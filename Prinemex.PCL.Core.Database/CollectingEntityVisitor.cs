/*
 * Sorts every entity reached by EntityExtensions.Traverse into two lists using a predicate
 * supplied by the caller. It also steers the walk: a relationship is followed only when its
 * attribute's cascade flags include the chosen operation, and MaxDepth can cap how deep the walk
 * goes. SessionImpl builds one visitor per save, update, delete or load and passes
 * PositiveEntities to the factory's notifications.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Prinemex.PCL.Core.Database
{
    using SQLiteNetExtensions.Attributes;

    public class CollectingEntityVisitor : IEntityVisitor
    {
        private readonly CascadeOperation _cascade;

        private readonly Func<object, bool> _predicate;

        private readonly IList<object> _positiveEntities = new List<object>();

        private readonly IList<object> _negativeEntities = new List<object>();

        /// <summary>
        /// Current nesting level. BeginVisit raises it and EndVisit lowers it.
        /// </summary>
        private int depth = 0;

        public CollectingEntityVisitor(CascadeOperation cascade, Func<object, bool> predicate)
        {
            this._cascade = cascade;
            this._predicate = predicate;
        }

        public IEnumerable<object> PositiveEntities
        {
            get
            {
                return this._positiveEntities;
            }
        }

        public IEnumerable<object> NegativeEntities
        {
            get
            {
                return this._negativeEntities;
            }
        }

        public int? MaxDepth { get; set; }

        public bool BeginVisit(object entity)
        {
            // Each visited entity goes into exactly one of the two lists, even when its members
            // are skipped afterwards.
            var entities = this._predicate(entity) ? this._positiveEntities : this._negativeEntities;
            entities.Add(entity);

            depth++;

            // Depth is compared after the increment. With MaxDepth 1, the root makes depth 1, 1 >
            // 1 is false, and none of the root's members are visited. With no MaxDepth the walk is
            // unbounded.
            return this.MaxDepth.HasValue ? this.MaxDepth > depth : true;
        }

        public void EndVisit(object entity)
        {
            depth--;
        }

        public bool BeginVisitMember(object parent, object child, PropertyInfo property, RelationshipAttribute attribute)
        {
            // Single-reference and collection relationships use the same test: descend only if the
            // attribute's CascadeOperations contain this visitor's cascade flag.
            return attribute.CascadeOperations.HasFlag(this._cascade);
        }

        public void EndVisitMember(object parent, object child, PropertyInfo property, RelationshipAttribute attribute)
        {
        }

        public bool BeginVisitCollectionMember(object parent, object child, PropertyInfo property, RelationshipAttribute attribute)
        {
            return attribute.CascadeOperations.HasFlag(this._cascade);
        }

        public void EndVisitCollectionMember(object parent, object child, PropertyInfo property, RelationshipAttribute attribute)
        {
        }
    }
}
