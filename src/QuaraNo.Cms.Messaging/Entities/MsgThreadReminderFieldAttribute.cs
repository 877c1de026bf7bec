using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Messaging.Entities {
    /// <summary>
    /// MsgThreadReminder entity field index enumeration, contains all references (fields) to this entity. 
    /// Use this enumeration in the EntityFieldAttribute to link fields to properties
    /// </summary>
    /// <remarks>Generated code, do not modify</remarks>
    public enum MsgThreadReminderFieldIndex {
        /// <summary>
        /// Id indicating the 'Id' field of entity MsgThreadReminder
        /// </summary>
        Id = 0,
        /// <summary>
        /// FkAccount indicating the 'FkAccount' field of entity MsgThreadReminder
        /// </summary>
        FkAccount = 1,
        /// <summary>
        /// FkEvent indicating the 'FkEvent' field of entity MsgThreadReminder
        /// </summary>
        FkEvent = 2,
        /// <summary>
        /// ReminderOn indicating the 'ReminderOn' field of entity MsgThreadReminder
        /// </summary>
        ReminderOn = 3,
        /// <summary>
        /// LastState indicating the 'LastState' field of entity MsgThreadReminder
        /// </summary>
        LastState = 4,
        /// <summary>
        /// ModifiedOn indicating the 'ModifiedOn' field of entity MsgThreadReminder
        /// </summary>
        ModifiedOn = 5
    }

    /// <summary>
    /// MsgThreadReminder entity EntityFieldAttribute class, used for attributing properties to fields. 
    /// Make sure the EntityType is set the with correct entity type at subclasses (at table equivalents). 
    /// </summary>
    /// <remarks>Generated code, do not modify</remarks>

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class MsgThreadReminderFieldAttribute : EntityFieldReferenceAttribute {
        /// <summary>
        /// FieldIndex. This is the definition of the field, is unique because is an enum type and only contains one value
        /// </summary>
        public MsgThreadReminderFieldIndex FieldIndex { get; set; }
        /// <summary>
        /// CTor.
        /// </summary>
        public MsgThreadReminderFieldAttribute(MsgThreadReminderFieldIndex field) : base() {
            // Keeps the index only; the field object is resolved each time Field is read.
            FieldIndex = field;
        }

        /// <summary>
        /// Returns the MsgThreadReminderFields member named like the index. Attribute arguments are
        /// compiled as numbers, so changing a member's value from 0 to 5 would retarget attributes
        /// already built against the old value.
        /// </summary>
        public override iEntityField Field {
            get {
                switch(FieldIndex) {
                    case MsgThreadReminderFieldIndex.Id:
                        return MsgThreadReminderFields.Id;
                    case MsgThreadReminderFieldIndex.FkAccount:
                        return MsgThreadReminderFields.FkAccount;
                    case MsgThreadReminderFieldIndex.FkEvent:
                        return MsgThreadReminderFields.FkEvent;
                    case MsgThreadReminderFieldIndex.ReminderOn:
                        return MsgThreadReminderFields.ReminderOn;
                    // The field returned for LastState carries MsgThreadReminderState values in
                    // the entity.
                    case MsgThreadReminderFieldIndex.LastState:
                        return MsgThreadReminderFields.LastState;
                    case MsgThreadReminderFieldIndex.ModifiedOn:
                        return MsgThreadReminderFields.ModifiedOn;
                    // Values outside the six declared members fall through to null rather than
                    // throwing. A newly added member also lands here until it gets a case, so
                    // callers must check for null.
                    default:
                        // all enum cases should have been handled above.
                        return null;
                }
            }
        }
    }
}
