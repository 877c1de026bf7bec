/*
 * Maps one chat-thread row onto typed properties: each getter reads its column through GetValue
 * and each setter writes through the EntityBase indexer, keyed by the matching MsgThreadChatFields
 * entry.
 */
using QuaraNo.Cms.Messaging.Entities;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Messaging.Entities
{
    public class MsgThreadChatEntity : EntityBase
    {
        public MsgThreadChatEntity() : base(MsgThreadChatFields.Table)
        { }

        public uint Id
        {
            get { return GetValue<uint>(MsgThreadChatFields.Id.Field); }
            set { this[MsgThreadChatFields.Id.Field] = value; }
        }

        /// <summary>
        /// Scope and State are nullable, so a column holding no value reads back as null.
        /// </summary>
        public MsgThreadChatScope? Scope
        {
            get { return GetValue<MsgThreadChatScope?>(MsgThreadChatFields.Scope.Field); }
            set { this[MsgThreadChatFields.Scope.Field] = value!; }
        }

        public MsgThreadChatState? State
        {
            get { return GetValue<MsgThreadChatState?>(MsgThreadChatFields.State.Field); }
            set { this[MsgThreadChatFields.State.Field] = value!; }
        }
    }
}
