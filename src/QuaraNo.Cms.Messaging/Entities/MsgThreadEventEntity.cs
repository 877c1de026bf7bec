namespace QuaraNo.Cms.Messaging.Entities
{
	/// <summary>
	/// Represents an entity records of msg_thread_event
	/// </summary>
    public class MsgThreadEventEntity : QuaraNo.Orm.Entities.EntityBase
		
	{
		/// <summary>
		/// Initializes a new instance of the MsgThreadEventEntity class
		/// </summary>
		public MsgThreadEventEntity()
			:base(MsgThreadEventFields.Table)
		{
		}
		

			/// <summary>
			/// Gets or sets the id property
			/// </summary>		
		public uint Id 
		{
				// Id is the only non-nullable property; the other columns may read back as null.
				get { return GetValue<uint>(MsgThreadEventFields.Id.Field); } 
				set { this[MsgThreadEventFields.Id.Field] = value; }
		}
			/// <summary>
			/// Gets or sets the fk_thread property
			/// </summary>		
		public uint? FkThread 
		{
				// This is nullable, so an event can carry no fk_thread value; check HasValue
				// before using it.
				get { return GetValue<uint?>(MsgThreadEventFields.FkThread.Field); } 
				set { this[MsgThreadEventFields.FkThread.Field] = value; }
		}
			/// <summary>
			/// Gets or sets the created_on property
			/// </summary>		
		public System.DateTime? CreatedOn 
		{
				// The setter stores the caller's value unchanged, so callers must supply a
				// consistent DateTime Kind.
				get { return GetValue<System.DateTime?>(MsgThreadEventFields.CreatedOn.Field); } 
				set { this[MsgThreadEventFields.CreatedOn.Field] = value; }
		}
			/// <summary>
			/// Gets or sets the created_by property
			/// </summary>		
		public uint? CreatedBy 
		{
				get { return GetValue<uint?>(MsgThreadEventFields.CreatedBy.Field); } 
				set { this[MsgThreadEventFields.CreatedBy.Field] = value; }
		}
	}
}
