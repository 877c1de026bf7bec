using System;
using QuaraNo.Cms.Messaging.Entities;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Messaging.Common {
    /// <summary>
    /// Class defined for registration of event by entity level, do not instantiated if you are not trying to override a existing event
    /// for FieldEvent and SendNotifications parameters you should use the class constructors
    /// </summary>
    public class MessageThreadEntityRegistration
    {
        /// <summary>
        /// Delegate of the On Add event
        /// </summary>
        /// <param name="context"></param>
        /// <param name="threadEvent"></param>
        /// <param name="currentEntity"></param>
        public delegate void AddEventDelegate(MessageThreadContext context, MsgThreadEventEntity threadEvent, iEntity currentEntity);

        /// <summary>
        /// On Add event delegate
        /// </summary>
        public AddEventDelegate OnAddEvent;

        /// <summary>
        /// The Entity Field where the FK will point to the origin id used to find the event
        /// </summary>
        public iEntityField EntityField { get; private set; }

        /// <summary>
        /// Flag to notify any subscribers of the event
        /// </summary>
        public bool? SendNotifications { get; private set; }

        /// <summary>
        /// Constructor with Field event
        /// </summary>
        /// <param name="EntityField"></param>
        public MessageThreadEntityRegistration(iEntityField EntityField)
        {
            // SendNotifications stays null with this constructor, so "not set" can be told apart
            // from an explicit false. OnAddEvent also stays null.
            this.EntityField = EntityField;
        }

        /// <summary>
        /// Constructor with field event and notifications
        /// </summary>
        /// <param name="EntityField"></param>
        /// <param name="SendNotifications"></param>
        public MessageThreadEntityRegistration(iEntityField EntityField, bool SendNotifications)
        {
            this.EntityField = EntityField;
            // Stored as a nullable, so a value given here is always non-null.
            this.SendNotifications = SendNotifications;
        }

        /// <summary>
        /// Constructor with field event, notifications and onAdd implementation
        /// </summary>
        /// <param name="EntityField"></param>
        /// <param name="SendNotifications"></param>
        /// <param name="onAdd"></param>
        public MessageThreadEntityRegistration(iEntityField EntityField, bool SendNotifications, AddEventDelegate onAdd)
        {
            this.EntityField = EntityField;
            this.SendNotifications = SendNotifications;
            // OnAddEvent is a public field, so it can still be replaced or cleared after
            // construction. Whatever is assigned last is what gets used.
            this.OnAddEvent = onAdd;
        }

    }

}
