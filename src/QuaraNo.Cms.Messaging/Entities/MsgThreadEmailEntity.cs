namespace QuaraNo.Cms.Messaging.Entities
{
	/// <summary>
	/// Represents an entity records of msg_thread_email
	/// </summary>
    public class MsgThreadEmailEntity : QuaraNo.Orm.Entities.EntityBase, ThreadEventEntity
		
	{
		/// <summary>
		/// Initializes a new instance of the MsgThreadEmailEntity class
		/// </summary>
		public MsgThreadEmailEntity()
			:base(MsgThreadEmailFields.Table)
		{
		}
		

			/// <summary>
			/// Gets or sets the id property
			/// </summary>		
		public uint Id 
		{
				// Id is uint, not uint?, so it cannot hold a missing value; every other property
				// here is nullable.
				get { return GetValue<uint>(MsgThreadEmailFields.Id.Field); } 
				set { this[MsgThreadEmailFields.Id.Field] = value; }
		}
			/// <summary>
			/// Gets or sets the fk_thread_event property
			/// </summary>		
		public uint? FkThreadEvent 
		{
				// This is nullable; check HasValue before using it as a key.
				get { return GetValue<uint?>(MsgThreadEmailFields.FkThreadEvent.Field); } 
				set { this[MsgThreadEmailFields.FkThreadEvent.Field] = value; }
		}
			/// <summary>
			/// Gets or sets the email property
			/// </summary>		
		public string Email 
		{
				// The setter stores the string as given, null included; no format or length check
				// is made here.
				get { return GetValue<string>(MsgThreadEmailFields.Email.Field); } 
				set { this[MsgThreadEmailFields.Email.Field] = value; }
		}
	}
}
