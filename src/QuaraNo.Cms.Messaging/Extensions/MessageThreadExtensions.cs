using System;
using System.Collections.Generic;
using QuaraNo.Cms.Messaging;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Extensions
{
    /// <summary>
    /// Extension methods for operations outside the MsgThreadContext class.
    /// </summary>
    public static class MessageThreadContextExtensions
    {

        #region Shortcuts

        /// <summary>
        /// Saves entity.
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="context"></param>
        public static void Save(this EntityBase entity, MessageThreadContext context)
        {
            // Persists through the context's entityHelper rather than any other helper.
            entity.Save(context.entityHelper);
        }

        /// <summary>
        /// Deletes entity.
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static bool Delete(this EntityBase entity, MessageThreadContext context)
        {
            return context.entityHelper.Delete(entity);
        }

        /// <summary>
        /// Deletes entity.
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static bool Delete(this iEntity entity, MessageThreadContext context)
        {
            return context.entityHelper.Delete(entity);
        }

        /// <summary>
        /// Deletes entities.
        /// </summary>
        /// <param name="entities"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static bool Delete(this IEnumerable<iEntity> entities, MessageThreadContext context)
        {
            int count = 0;
            // Failed deletes do not stop the loop; later entities are still attempted.
            foreach (var entity in entities)
                if (Delete(entity, context)) count++;

            // True if at least one delete succeeded; an empty sequence returns false.
            return count > 0;
        }

        /// <summary>
        /// Deletes entities.
        /// </summary>
        /// <param name="entities"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static bool Delete<TE>(this IEnumerable<iEntity> entities, MessageThreadContext context, Action<TE> onDelete)
            where TE : iEntity
        {
            int count = 0;
            foreach (var entity in entities)
            {
                // Throws InvalidCastException on an element that is not TE, after earlier elements
                // were already deleted.
                var e = (TE)entity;
                // TE is constrained only to iEntity, so this binds to the iEntity overload.
                if (Delete(e, context))
                {
                    // The optional callback runs only for entities whose delete returned true.
                    if (onDelete != null)
                        onDelete(e);
                    count++;
                }

            }

            return count > 0;
        }

        #endregion
    }
}
