/*
 * Maps rows of the table given by MsgThreadSubscribeFields onto typed properties and exposes them
 * through ThreadEventEntity as well as EntityBase. Getters read with GetValue<T> and setters write
 * through the base indexer, both keyed by the same field descriptor.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Messaging.Entities
{
    /// <summary>
    /// Entity class which represents the entity 'MsgThreadSubscribe'.<br /><br />
    /// </summary>
    /// <remarks>Generated code, do not modify</remarks>
    public class MsgThreadSubscribeEntity : EntityBase, ThreadEventEntity
    {
        #region Construction
        /// <summary>
        /// CTor
        /// </summary>
        public MsgThreadSubscribeEntity() : base(EntityFieldsBase<MsgThreadSubscribeFields>.Table)
        {
        }
        #endregion

        #region Instance attributes

        /// <summary>
        /// Id
        /// </summary>
        public uint Id
        {
            get { return GetValue<uint>(MsgThreadSubscribeFields.Id.Field); }
            set { this[MsgThreadSubscribeFields.Id.Field] = value; }
        }

        /// <summary>
        /// FkThreadEvent
        /// </summary>
        public uint? FkThreadEvent
        {
            get { return GetValue<uint?>(MsgThreadSubscribeFields.FkThreadEvent.Field); }
            set { this[MsgThreadSubscribeFields.FkThreadEvent.Field] = value; }
        }

        /// <summary>
        /// FkAccount
        /// </summary>
        public uint? FkAccount
        {
            get { return GetValue<uint?>(MsgThreadSubscribeFields.FkAccount.Field); }
            set { this[MsgThreadSubscribeFields.FkAccount.Field] = value; }
        }

        /// <summary>
        /// State
        /// </summary>
        public MsgThreadEntityState? State
        {
            // State reads back as a nullable MsgThreadEntityState, so null is a possible value
            // alongside every enum member, and callers must handle it before switching on the
            // state.
            get { return GetValue<MsgThreadEntityState?>(MsgThreadSubscribeFields.State.Field); }
            set { this[MsgThreadSubscribeFields.State.Field] = value; }
        }


        #endregion
    }
}
