using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Messaging.Entities {
    /// <summary>
    /// MsgThreadSubscription entity field index enumeration, contains all references (fields) to this entity. 
    /// Use this enumeration in the EntityFieldAttribute to link fields to properties
    /// </summary>
    /// <remarks>Generated code, do not modify</remarks>
    public enum MsgThreadSubscriptionFieldIndex {
        /// <summary>
        /// Id indicating the 'Id' field of entity MsgThreadSubscription
        /// </summary>
        Id = 0,
        /// <summary>
        /// FkThread indicating the 'FkThread' field of entity MsgThreadSubscription
        /// </summary>
        FkThread = 1,
        /// <summary>
        /// FkAccount indicating the 'FkAccount' field of entity MsgThreadSubscription
        /// </summary>
        FkAccount = 2,
        /// <summary>
        /// Notifications indicating the 'Notifications' field of entity MsgThreadSubscription
        /// </summary>
        Notifications = 3,
        /// <summary>
        /// CreatedOn indicating the 'CreatedOn' field of entity MsgThreadSubscription
        /// </summary>
        CreatedOn = 4,
        /// <summary>
        /// EndedOn indicating the 'EndedOn' field of entity MsgThreadSubscription
        /// </summary>
        EndedOn = 5,
        /// <summary>
        /// ModifiedOn indicating the 'ModifiedOn' field of entity MsgThreadSubscription
        /// </summary>
        ModifiedOn = 6
    }

    /// <summary>
    /// MsgThreadSubscription entity EntityFieldAttribute class, used for attributing properties to fields. 
    /// Make sure the EntityType is set the with correct entity type at subclasses (at table equivalents). 
    /// </summary>
    /// <remarks>Generated code, do not modify</remarks>

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class MsgThreadSubscriptionFieldAttribute : EntityFieldReferenceAttribute {
        /// <summary>
        /// FieldIndex. This is the definition of the field, is unique because is an enum type and only contains one value
        /// </summary>
        public MsgThreadSubscriptionFieldIndex FieldIndex { get; set; }
        /// <summary>
        /// CTor.
        /// </summary>
        public MsgThreadSubscriptionFieldAttribute(MsgThreadSubscriptionFieldIndex field) : base() {
            // Only the index is kept, and the field object is looked up again on every read of
            // Field.
            FieldIndex = field;
        }

        /// <summary>
        /// Maps each of the seven members, 0 to 6, to the MsgThreadSubscriptionFields member of the
        /// same name. Enum arguments of attributes are compiled as their numbers, so changing a
        /// member's value points attributes already compiled against it at another field.
        /// </summary>
        public override iEntityField Field {
            get {
                switch(FieldIndex) {
                    case MsgThreadSubscriptionFieldIndex.Id:
                        return MsgThreadSubscriptionFields.Id;
                    case MsgThreadSubscriptionFieldIndex.FkThread:
                        return MsgThreadSubscriptionFields.FkThread;
                    case MsgThreadSubscriptionFieldIndex.FkAccount:
                        return MsgThreadSubscriptionFields.FkAccount;
                    case MsgThreadSubscriptionFieldIndex.Notifications:
                        return MsgThreadSubscriptionFields.Notifications;
                    case MsgThreadSubscriptionFieldIndex.CreatedOn:
                        return MsgThreadSubscriptionFields.CreatedOn;
                    case MsgThreadSubscriptionFieldIndex.EndedOn:
                        return MsgThreadSubscriptionFields.EndedOn;
                    case MsgThreadSubscriptionFieldIndex.ModifiedOn:
                        return MsgThreadSubscriptionFields.ModifiedOn;
                    // Any value outside 0 to 6, for instance (MsgThreadSubscriptionFieldIndex)7,
                    // returns null instead of throwing, so code reading Field has to handle null.
                    // A member added to the enum without its own case ends up here as well.
                    default:
                        // all enum cases should have been handled above.
                        return null;
                }
            }
        }
    }
}
