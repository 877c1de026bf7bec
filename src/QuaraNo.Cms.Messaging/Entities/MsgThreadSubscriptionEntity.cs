/*
 * Maps rows of the table given by MsgThreadSubscriptionFields onto typed properties, with
 * EntityBase holding all values after the constructor passes it that table. Each getter uses
 * GetValue<T> and each setter uses the base indexer, keyed by the same descriptor, so a change to
 * a member in MsgThreadSubscriptionFields affects both directions together. Unlike
 * MsgThreadSubscribeEntity, it implements no extra interface and carries FkThread rather than
 * FkThreadEvent.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Messaging.Entities
{
    /// <summary>
    /// Entity class which represents the entity 'MsgThreadSubscription'.<br /><br />
    /// </summary>
    /// <remarks>Generated code, do not modify</remarks>
    public class MsgThreadSubscriptionEntity : EntityBase
    {
        #region Construction
        /// <summary>
        /// CTor
        /// </summary>
        public MsgThreadSubscriptionEntity() : base(EntityFieldsBase<MsgThreadSubscriptionFields>.Table)
        {
        }
        #endregion

        #region Instance attributes

        /// <summary>
        /// Id
        /// </summary>
        public uint Id
        {
            get { return GetValue<uint>(MsgThreadSubscriptionFields.Id.Field); }
            set { this[MsgThreadSubscriptionFields.Id.Field] = value; }
        }

        /// <summary>
        /// FkThread
        /// </summary>
        public uint? FkThread
        {
            get { return GetValue<uint?>(MsgThreadSubscriptionFields.FkThread.Field); }
            set { this[MsgThreadSubscriptionFields.FkThread.Field] = value; }
        }

        /// <summary>
        /// FkAccount
        /// </summary>
        public uint? FkAccount
        {
            get { return GetValue<uint?>(MsgThreadSubscriptionFields.FkAccount.Field); }
            set { this[MsgThreadSubscriptionFields.FkAccount.Field] = value; }
        }

        /// <summary>
        /// Notifications
        /// </summary>
        public uint? Notifications
        {
            // Notifications is read as uint?, so it cannot hold negative values, and null stays
            // distinct from zero.
            get { return GetValue<uint?>(MsgThreadSubscriptionFields.Notifications.Field); }
            set { this[MsgThreadSubscriptionFields.Notifications.Field] = value; }
        }

        /// <summary>
        /// CreatedOn
        /// </summary>
        public DateTime? CreatedOn
        {
            get { return GetValue<DateTime?>(MsgThreadSubscriptionFields.CreatedOn.Field); }
            set { this[MsgThreadSubscriptionFields.CreatedOn.Field] = value; }
        }

        /// <summary>
        /// EndedOn
        /// </summary>
        public DateTime? EndedOn
        {
            // EndedOn, like CreatedOn and ModifiedOn, is nullable, and nothing here derives it
            // from the other dates. It holds only what was last assigned through the property or
            // the indexer.
            get { return GetValue<DateTime?>(MsgThreadSubscriptionFields.EndedOn.Field); }
            set { this[MsgThreadSubscriptionFields.EndedOn.Field] = value; }
        }

        /// <summary>
        /// ModifiedOn
        /// </summary>
        public DateTime? ModifiedOn
        {
            get { return GetValue<DateTime?>(MsgThreadSubscriptionFields.ModifiedOn.Field); }
            set { this[MsgThreadSubscriptionFields.ModifiedOn.Field] = value; }
        }


        #endregion
    }
}
