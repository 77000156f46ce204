/*
 * Remembers which session loaded an entity without keeping the entity alive. ConditionalWeakTable
 * keys entries by reference and drops an entry once its entity is collected. Link keeps the first
 * session recorded for an entity, and GetSession returns null for an entity that was never linked.
 */
using System.Runtime.CompilerServices;
using Prinemex.PCL.Core.Utils;

namespace Prinemex.PCL.Core.Database
{
    internal static class SessionEntityLinkTable
    {
        private static readonly ConditionalWeakTable<object, IInternalSession> TABLE =
            new ConditionalWeakTable<object, IInternalSession>();

        public static void Link(object entity, IInternalSession session)
        {
            Preconditions.CheckNotNull(entity);
            Preconditions.CheckNotNull(session);

            // GetValue adds an entry only when the entity has none, so linking the same entity
            // again with another session leaves the first session in place.
            TABLE.GetValue(entity, key => session);
        }

        public static IInternalSession GetSession(object entity)
        {
            Preconditions.CheckNotNull(entity);

            IInternalSession session = null;

            if (!TABLE.TryGetValue(entity, out session))
            {
                return null;
            }

            return session;
        }
    }
}
