/*
 * Reflection helpers over SQLite-Net-Extensions mappings. They read and compare primary-key
 * identities, load children through the session an entity is linked to, and walk relationship
 * properties depth-first while reporting to an IEntityVisitor. An entity has an identity when its
 * primary key differs from the default of the key's type; SessionImpl uses this test to choose
 * between insert and update and to filter cascade sets. One visited list is shared across the
 * whole recursion, so each object is entered at most once per walk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Prinemex.PCL.Core.Database
{
    using SQLiteNetExtensions.Attributes;
    using SQLiteNetExtensions.Extensions;

    using Prinemex.PCL.Core.Utils;

    public static class EntityExtensions
    {
        /// <summary>
        /// Throws ArgumentException if the type has no primary key or the key still equals its
        /// default, so a caller gets either a real key or an exception.
        /// </summary>
        public static object GetIdentity(this object entity)
        {
            var type = entity.GetType();
            var primaryKey = type.GetPrimaryKey();

            if (primaryKey == null)
            {
                throw new ArgumentException("Given object seems not to be a valid entity with a primary key.");
            }

            if (!entity.HasIdentity())
            {
                throw new ArgumentException("Given entity seems not to have an identity.");
            }

            return primaryKey.GetValue(entity);
        }

        public static bool HasIdentity(this object entity)
        {
            var type = entity.GetType();
            var primaryKey = type.GetPrimaryKey();

            if (primaryKey != null)
            {
                // Compares the key with what GetDefault returns for the key's type. For an int
                // key, the value 7 counts as an identity.
                var defaultValue = primaryKey.PropertyType.GetDefault();
                var value = primaryKey.GetValue(entity);

                var hasIdentity = !Object.Equals(defaultValue, value);

                if (hasIdentity)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false on nulls, on different runtime types (a subclass never equals its base
        /// type), or when either side has no identity. Two unsaved entities never compare equal,
        /// not even the same object compared with itself.
        /// </summary>
        public static bool IdentityEquals(this object entity, object reference)
        {
            if (entity == null || reference == null)
            {
                return false;
            }

            if (entity.GetType() != reference.GetType())
            {
                return false;
            }

            if (!entity.HasIdentity() || !reference.HasIdentity())
            {
                return false;
            }

            var type = entity.GetType();
            var primaryKey = type.GetPrimaryKey();

            var entityIdentity = primaryKey.GetValue(entity);
            var referenceIdentity = primaryKey.GetValue(reference);

            return Object.Equals(entityIdentity, referenceIdentity);
        }

        /// <summary>
        /// Needs the session recorded in SessionEntityLinkTable. GenericCriteriaImpl.List links its
        /// entities before calling this; an entity that is not linked raises
        /// EntityDetachedException.
        /// </summary>
        public static void GetChildren<T>(this T entity, bool recursive = false)
        {
            var session = SessionEntityLinkTable.GetSession(entity);

            if (session == null)
            {   
                throw new EntityDetachedException("Either the entity-type is not mapped or your entity seems to be detached.");
            }

            var connection = session.Connection;

            connection.GetChildren<T>(entity, recursive);
        }

        public static void Traverse(this object entity, IEntityVisitor visitor)
        {
            // A fresh visited list per call means separate walks share no state.
            entity.TraverseRecursive(visitor, new List<object>());
        }

        private static void TraverseRecursive(this object currentEntity, IEntityVisitor visitor, ICollection<object> visitedObjects)
        {
            visitedObjects = visitedObjects ?? new List<object>();

            // List.Contains uses Equals, so a distinct object that overrides Equals to match one
            // already visited is skipped.
            if (visitedObjects.Contains(currentEntity))
            {
                return;
            }

            // This prevents cyclic reference leading to infinite loops
            visitedObjects.Add(currentEntity);

            // A false result stops descent into this entity's members and skips its EndVisit call.
            // The entity stays marked as visited either way.
            if (!visitor.BeginVisit(currentEntity))
            {
                return;
            }

            var collectionMarkerType = typeof(System.Collections.IEnumerable).GetTypeInfo();
            var relationshipProperties = currentEntity.GetType().GetRelationshipProperties();

            foreach (var property in relationshipProperties)
            {
                var propertyType = property.PropertyType.GetTypeInfo();
                var attribute = property.GetAttribute<RelationshipAttribute>();

                // Properties whose type implements IEnumerable, such as List<Child> or arrays, are
                // iterated element by element. Any other relationship is followed as a single
                // reference.
                if (collectionMarkerType.IsAssignableFrom(propertyType))
                {
                    var collection = (System.Collections.IEnumerable)property.GetValue(currentEntity);

                    if (collection != null)
                    {
                        foreach (var next in collection)
                        {
                            // Null elements get no visitor call at all.
                            if (next != null)
                            {
                                if (visitor.BeginVisitCollectionMember(currentEntity, next, property, attribute))
                                {
                                    // here will also be collected database entities which are mapped by a relation table
                                    next.TraverseRecursive(visitor, visitedObjects);
                                }

                                // The matching End call runs even when the Begin call declined to
                                // descend.
                                visitor.EndVisitCollectionMember(currentEntity, next, property, attribute);
                            }
                        }
                    }
                }
                else
                {
                    var next = property.GetValue(currentEntity);

                    if (next != null)
                    {
                        if (visitor.BeginVisitMember(currentEntity, next, property, attribute))
                        {
                            next.TraverseRecursive(visitor, visitedObjects);
                        }

                        visitor.EndVisitMember(currentEntity, next, property, attribute);
                    }
                }
            }

            visitor.EndVisit(currentEntity);
        }
    }
}
