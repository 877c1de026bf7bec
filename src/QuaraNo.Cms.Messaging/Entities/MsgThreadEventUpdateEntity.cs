namespace QuaraNo.Cms.Messaging.Entities
{
	/// <summary>
	/// Represents an entity records of msg_thread_event_update
	/// </summary>
    public class MsgThreadEventUpdateEntity : QuaraNo.Orm.Entities.EntityBase, ThreadEventEntity
		
	{
		/// <summary>
		/// Initializes a new instance of the MsgThreadEventUpdateEntity class
		/// </summary>
		public MsgThreadEventUpdateEntity()
			:base(MsgThreadEventUpdateFields.Table)
		{
		}
		

			/// <summary>
			/// Gets or sets the id property
			/// </summary>		
		public uint Id 
		{
				get { return GetValue<uint>(MsgThreadEventUpdateFields.Id.Field); } 
				set { this[MsgThreadEventUpdateFields.Id.Field] = value; }
		}
			/// <summary>
			/// Gets or sets the fk_thread_event property
			/// </summary>		
		public uint? FkThreadEvent 
		{
				// This is nullable; check HasValue before using it.
				get { return GetValue<uint?>(MsgThreadEventUpdateFields.FkThreadEvent.Field); } 
				set { this[MsgThreadEventUpdateFields.FkThreadEvent.Field] = value; }
		}
			/// <summary>
			/// Gets or sets the fk_thread_event_update property
			/// </summary>		
		public uint? FkThreadEventUpdate 
		{
				// fk_thread_event_update is a separate column from fk_thread_event. Both may be
				// null, and nothing here requires them to be set or to differ.
				get { return GetValue<uint?>(MsgThreadEventUpdateFields.FkThreadEventUpdate.Field); } 
				set { this[MsgThreadEventUpdateFields.FkThreadEventUpdate.Field] = value; }
		}
	}
}
