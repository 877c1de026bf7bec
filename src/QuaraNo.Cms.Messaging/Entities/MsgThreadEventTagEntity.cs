namespace QuaraNo.Cms.Messaging.Entities
{
	/// <summary>
	/// Represents an entity records of msg_thread_event_tag
	/// </summary>
    public class MsgThreadEventTagEntity : QuaraNo.Orm.Entities.EntityBase, ThreadEventEntity
		
	{
		/// <summary>
		/// Initializes a new instance of the MsgThreadEventTagEntity class
		/// </summary>
		public MsgThreadEventTagEntity()
			:base(MsgThreadEventTagFields.Table)
		{
		}
		

			/// <summary>
			/// Gets or sets the id property
			/// </summary>		
		public uint Id 
		{
				get { return GetValue<uint>(MsgThreadEventTagFields.Id.Field); } 
				set { this[MsgThreadEventTagFields.Id.Field] = value; }
		}
			/// <summary>
			/// Gets or sets the fk_thread_event property
			/// </summary>		
		public uint? FkThreadEvent 
		{
				get { return GetValue<uint?>(MsgThreadEventTagFields.FkThreadEvent.Field); } 
				set { this[MsgThreadEventTagFields.FkThreadEvent.Field] = value; }
		}
			/// <summary>
			/// Gets or sets the fk_tag property
			/// </summary>		
		public uint? FkTag 
		{
				// This is nullable, so a row may have no fk_tag value; check it before resolving a
				// tag.
				get { return GetValue<uint?>(MsgThreadEventTagFields.FkTag.Field); } 
				set { this[MsgThreadEventTagFields.FkTag.Field] = value; }
		}
			/// <summary>
			/// Gets or sets the state property
			/// </summary>		
		public MsgThreadEntityState? State 
		{
				// This is a nullable enum, so null is distinct from every MsgThreadEntityState
				// member, including any whose value is zero.
				get { return GetValue<MsgThreadEntityState?>(MsgThreadEventTagFields.State.Field); } 
				set { this[MsgThreadEventTagFields.State.Field] = value; }
		}
	}
}
