/*
 * Holds the settings registered for one entity field: the field itself, an optional notification
 * flag and an optional callback for thread events. Each constructor adds one more setting to the
 * previous one.
 */
using QuaraNo.Cms.Messaging.Entities;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Messaging
{
  public class MessageThreadEntityRegistration
  {
    public iEntityField EntityField { get; private set; }
    /// <summary>
    /// Stays null when the single-argument constructor is used, so "not specified" can be told
    /// apart from an explicit false.
    /// </summary>
    public bool? SendNotifications { get; private set; }
    /// <summary>
    /// A public field, so the callback can be replaced or cleared after construction.
    /// </summary>
    public AddEventDelegate? OnAddEvent;

    public MessageThreadEntityRegistration( iEntityField entityField )
    {
      this.EntityField = entityField;
    }

    public MessageThreadEntityRegistration( iEntityField entityField, bool sendNotifications )
    {
      this.EntityField = entityField;
      this.SendNotifications = sendNotifications;
    }

    public MessageThreadEntityRegistration ( iEntityField entityField, bool sendNotifications, AddEventDelegate onAdd )
    {
      this.EntityField = entityField;
      this.SendNotifications = sendNotifications;
      this.OnAddEvent = onAdd;
    }

    public delegate void AddEventDelegate ( MessageThreadContext context, MsgThreadEventEntity threadEvent, iEntity currentEntity );
  }
}
