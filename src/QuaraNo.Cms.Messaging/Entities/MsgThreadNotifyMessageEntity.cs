/*
 * Maps one row of the table named by MsgThreadNotifyMessageFields onto typed properties. The
 * constructor hands that table to EntityBase, and each property reads through GetValue<T> and
 * writes through the base indexer, both keyed by the same field descriptor. The class keeps no
 * state of its own, so every value lives in the base storage. It implements ThreadEventEntity
 * alongside EntityBase.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Messaging.Entities
{
    /// <summary>
    /// Entity class which represents the entity 'MsgThreadNotifyMessage'.<br /><br />
    /// </summary>
    /// <remarks>Generated code, do not modify</remarks>
    public class MsgThreadNotifyMessageEntity : EntityBase, ThreadEventEntity
    {
        #region Construction
        /// <summary>
        /// CTor
        /// </summary>
        public MsgThreadNotifyMessageEntity() : base(EntityFieldsBase<MsgThreadNotifyMessageFields>.Table)
        {
        }
        #endregion

        #region Instance attributes

        /// <summary>
        /// Id
        /// </summary>
        public uint Id
        {
            // Id is read as a non-nullable uint, so this type argument must stay in step with the
            // column type declared for MsgThreadNotifyMessageFields.Id.
            get { return GetValue<uint>(MsgThreadNotifyMessageFields.Id.Field); }
            set { this[MsgThreadNotifyMessageFields.Id.Field] = value; }
        }

        /// <summary>
        /// FkThreadEvent
        /// </summary>
        public uint? FkThreadEvent
        {
            // Unlike Id, the nullable type argument lets null be written and read back for
            // FkThreadEvent.
            get { return GetValue<uint?>(MsgThreadNotifyMessageFields.FkThreadEvent.Field); }
            set { this[MsgThreadNotifyMessageFields.FkThreadEvent.Field] = value; }
        }

        /// <summary>
        /// Message
        /// </summary>
        public string Message
        {
            get { return GetValue<string>(MsgThreadNotifyMessageFields.Message.Field); }
            set { this[MsgThreadNotifyMessageFields.Message.Field] = value; }
        }

        /// <summary>
        /// OriginUrl
        /// </summary>
        public string OriginUrl
        {
            get { return GetValue<string>(MsgThreadNotifyMessageFields.OriginUrl.Field); }
            set { this[MsgThreadNotifyMessageFields.OriginUrl.Field] = value; }
        }

        /// <summary>
        /// Hash
        /// </summary>
        public string Hash
        {
            get { return GetValue<string>(MsgThreadNotifyMessageFields.Hash.Field); }
            set { this[MsgThreadNotifyMessageFields.Hash.Field] = value; }
        }


        #endregion
    }
}
