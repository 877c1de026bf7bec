/*
 * Extension methods that save and delete entities through a MessageThreadContext by passing its
 * entityHelper along. The collection overloads call the single-entity Delete on each item in turn
 * and keep going after a failed deletion.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Messaging
{
  public static class MessageThreadContextExtensions
  {
    public static void Save(this EntityBase entity, MessageThreadContext context) => entity.Save(context.entityHelper);

    public static bool Delete(this EntityBase entity, MessageThreadContext context) => context.entityHelper.Delete(entity);

    public static bool Delete(this iEntity entity, MessageThreadContext context) => context.entityHelper.Delete(entity);

    /// <summary>
    /// Returns true when at least one entity was deleted. An empty sequence or a run where every
    /// deletion fails returns false.
    /// </summary>
    public static bool Delete(this IEnumerable<iEntity> entities, MessageThreadContext context)
    {
      int numDeleted = 0;

      foreach ( var entity in entities )
        if ( entity.Delete(context) )
          numDeleted++;

      return numDeleted > 0;
    }

    public static bool Delete<TE>(this IEnumerable<iEntity> entities, MessageThreadContext context, Action<TE>? onDelete = null ) where TE : iEntity
    {
      int numDeleted = 0;

      foreach ( var entity in entities )
      {
        // An item that is not a TE throws InvalidCastException here, and no later items are
        // processed.
        var casted = (TE)entity;
        if ( casted.Delete(context) )
        {
          // The callback runs only for entities whose deletion succeeded.
          onDelete?.Invoke(casted);
          numDeleted++;
        }
      }

      return numDeleted > 0;
    }
  }
}
