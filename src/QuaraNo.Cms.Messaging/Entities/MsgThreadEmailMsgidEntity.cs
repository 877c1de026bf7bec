namespace QuaraNo.Cms.Messaging.Entities
{
	/// <summary>
	/// Represents an entity records of msg_thread_email_msgid
	/// </summary>
    public class MsgThreadEmailMsgidEntity : QuaraNo.Orm.Entities.EntityBase
		
	{
		/// <summary>
		/// Initializes a new instance of the MsgThreadEmailMsgidEntity class
		/// </summary>
		public MsgThreadEmailMsgidEntity()
			:base(MsgThreadEmailMsgidFields.Table)
		{
		}
		

			/// <summary>
			/// Gets or sets the id property
			/// </summary>		
		public uint Id 
		{
				// This entity inherits only EntityBase and does not implement ThreadEventEntity.
				get { return GetValue<uint>(MsgThreadEmailMsgidFields.Id.Field); } 
				set { this[MsgThreadEmailMsgidFields.Id.Field] = value; }
		}
			/// <summary>
			/// Gets or sets the fk_thread property
			/// </summary>		
		public uint? FkThread 
		{
				// It references fk_thread directly rather than fk_thread_event. The value is
				// nullable, so callers must check it before a lookup.
				get { return GetValue<uint?>(MsgThreadEmailMsgidFields.FkThread.Field); } 
				set { this[MsgThreadEmailMsgidFields.FkThread.Field] = value; }
		}
			/// <summary>
			/// Gets or sets the msg_id property
			/// </summary>		
		public string MsgId 
		{
				// The setter stores the string unchanged, null included.
				get { return GetValue<string>(MsgThreadEmailMsgidFields.MsgId.Field); } 
				set { this[MsgThreadEmailMsgidFields.MsgId.Field] = value; }
		}
	}
}
