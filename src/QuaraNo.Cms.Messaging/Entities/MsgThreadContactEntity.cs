namespace QuaraNo.Cms.Messaging.Entities
{
	/// <summary>
	/// Represents an entity records of msg_thread_contact
	/// </summary>
    public class MsgThreadContactEntity : QuaraNo.Orm.Entities.EntityBase, ThreadEventEntity
		
	{
		/// <summary>
		/// Initializes a new instance of the MsgThreadContactEntity class
		/// </summary>
		public MsgThreadContactEntity()
			:base(MsgThreadContactFields.Table)
		{
		}
		

			/// <summary>
			/// Gets or sets the id property
			/// </summary>		
		public uint Id 
		{
				// Reads and writes go through the base entity's field store, keyed by the table
				// field, so renaming this property does not change the column it maps to.
				get { return GetValue<uint>(MsgThreadContactFields.Id.Field); } 
				set { this[MsgThreadContactFields.Id.Field] = value; }
		}
			/// <summary>
			/// Gets or sets the fk_thread_event property
			/// </summary>		
		public uint? FkThreadEvent 
		{
				// This is nullable, so a row can have no fk_thread_event value; callers must check
				// HasValue before using it.
				get { return GetValue<uint?>(MsgThreadContactFields.FkThreadEvent.Field); } 
				set { this[MsgThreadContactFields.FkThreadEvent.Field] = value; }
		}
			/// <summary>
			/// Gets or sets the deleted property
			/// </summary>		
		public int? Deleted 
		{
				// This is a nullable int, not a bool, so null and zero are separate states and
				// callers must handle both.
				get { return GetValue<int?>(MsgThreadContactFields.Deleted.Field); } 
				set { this[MsgThreadContactFields.Deleted.Field] = value; }
		}
			/// <summary>
			/// Gets or sets the channels property
			/// </summary>		
		public int? Channels 
		{
				get { return GetValue<int?>(MsgThreadContactFields.Channels.Field); } 
				set { this[MsgThreadContactFields.Channels.Field] = value; }
		}
			/// <summary>
			/// Gets or sets the comment property
			/// </summary>		
		public string Comment 
		{
				get { return GetValue<string>(MsgThreadContactFields.Comment.Field); } 
				set { this[MsgThreadContactFields.Comment.Field] = value; }
		}
	}
}
