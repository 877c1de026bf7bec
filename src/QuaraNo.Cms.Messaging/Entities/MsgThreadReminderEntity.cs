/*
 * Maps rows of the table given by MsgThreadReminderFields onto typed properties, holding every
 * value in EntityBase, which receives that table from the constructor. Each getter calls
 * GetValue<T> and each setter assigns through the base indexer with the same field descriptor. A
 * column added to MsgThreadReminderFieldIndex but not to the switch in
 * MsgThreadReminderFieldAttribute makes that attribute's Field return null.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Messaging.Entities
{
    /// <summary>
    /// Entity class which represents the entity 'MsgThreadReminder'.<br /><br />
    /// </summary>
    /// <remarks>Generated code, do not modify</remarks>
    public class MsgThreadReminderEntity : EntityBase
    {
        #region Construction
        /// <summary>
        /// CTor
        /// </summary>
        public MsgThreadReminderEntity() : base(EntityFieldsBase<MsgThreadReminderFields>.Table)
        {
        }
        #endregion

        #region Instance attributes

        /// <summary>
        /// Id
        /// </summary>
        public uint Id
        {
            get { return GetValue<uint>(MsgThreadReminderFields.Id.Field); }
            set { this[MsgThreadReminderFields.Id.Field] = value; }
        }

        /// <summary>
        /// FkAccount
        /// </summary>
        public uint? FkAccount
        {
            get { return GetValue<uint?>(MsgThreadReminderFields.FkAccount.Field); }
            set { this[MsgThreadReminderFields.FkAccount.Field] = value; }
        }

        /// <summary>
        /// FkEvent
        /// </summary>
        public uint? FkEvent
        {
            get { return GetValue<uint?>(MsgThreadReminderFields.FkEvent.Field); }
            set { this[MsgThreadReminderFields.FkEvent.Field] = value; }
        }

        /// <summary>
        /// ReminderOn
        /// </summary>
        public DateTime? ReminderOn
        {
            get { return GetValue<DateTime?>(MsgThreadReminderFields.ReminderOn.Field); }
            set { this[MsgThreadReminderFields.ReminderOn.Field] = value; }
        }

        /// <summary>
        /// LastState
        /// </summary>
        public MsgThreadReminderState? LastState
        {
            // LastState is read as a nullable MsgThreadReminderState, so the stored value must
            // convert to that enum type, and null is accepted on both read and write.
            get { return GetValue<MsgThreadReminderState?>(MsgThreadReminderFields.LastState.Field); }
            set { this[MsgThreadReminderFields.LastState.Field] = value; }
        }

        /// <summary>
        /// ModifiedOn
        /// </summary>
        public DateTime? ModifiedOn
        {
            get { return GetValue<DateTime?>(MsgThreadReminderFields.ModifiedOn.Field); }
            set { this[MsgThreadReminderFields.ModifiedOn.Field] = value; }
        }


        #endregion
    }
}
