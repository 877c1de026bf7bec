namespace QuaraNo.Cms.Messaging.Entities
{
	/// <summary>
	/// Represents an entity records of msg_thread
	/// </summary>
    public class MsgThreadEntity : QuaraNo.Orm.Entities.EntityBase
		
	{
		/// <summary>
		/// Initializes a new instance of the MsgThreadEntity class
		/// </summary>
		public MsgThreadEntity()
			:base(MsgThreadFields.Table)
		{
		}
		

			/// <summary>
			/// Gets or sets the id property
			/// </summary>		
		public uint Id 
		{
				get { return GetValue<uint>(MsgThreadFields.Id.Field); } 
				set { this[MsgThreadFields.Id.Field] = value; }
		}
			/// <summary>
			/// Gets or sets the description property
			/// </summary>		
		public string Description 
		{
				get { return GetValue<string>(MsgThreadFields.Description.Field); } 
				set { this[MsgThreadFields.Description.Field] = value; }
		}
			/// <summary>
			/// Gets or sets the access property
			/// </summary>		
		public MsgThreadAccess? Access 
		{
				// This is a nullable enum, so null is distinct from every MsgThreadAccess member,
				// including any member whose value is zero.
				get { return GetValue<MsgThreadAccess?>(MsgThreadFields.Access.Field); } 
				set { this[MsgThreadFields.Access.Field] = value; }
		}
			/// <summary>
			/// Gets or sets the created_on property
			/// </summary>		
		public System.DateTime? CreatedOn 
		{
				// CreatedOn and ModifiedOn are plain DateTime? values. The setter passes them
				// through unchanged, with no time zone conversion, so callers must supply a
				// consistent Kind.
				get { return GetValue<System.DateTime?>(MsgThreadFields.CreatedOn.Field); } 
				set { this[MsgThreadFields.CreatedOn.Field] = value; }
		}
			/// <summary>
			/// Gets or sets the created_by property
			/// </summary>		
		public uint? CreatedBy 
		{
				// Setting any property never updates ModifiedOn or ModifiedBy, so callers must set
				// these audit fields themselves on every change.
				get { return GetValue<uint?>(MsgThreadFields.CreatedBy.Field); } 
				set { this[MsgThreadFields.CreatedBy.Field] = value; }
		}
			/// <summary>
			/// Gets or sets the modified_on property
			/// </summary>		
		public System.DateTime? ModifiedOn 
		{
				get { return GetValue<System.DateTime?>(MsgThreadFields.ModifiedOn.Field); } 
				set { this[MsgThreadFields.ModifiedOn.Field] = value; }
		}
			/// <summary>
			/// Gets or sets the modified_by property
			/// </summary>		
		public uint? ModifiedBy 
		{
				get { return GetValue<uint?>(MsgThreadFields.ModifiedBy.Field); } 
				set { this[MsgThreadFields.ModifiedBy.Field] = value; }
		}
			/// <summary>
			/// Gets or sets the fk_origin property
			/// </summary>		
		public uint? FkOrigin 
		{
				// FkOrigin and FkOriginId are independent nullable values; nothing here keeps them
				// both set or both null.
				get { return GetValue<uint?>(MsgThreadFields.FkOrigin.Field); } 
				set { this[MsgThreadFields.FkOrigin.Field] = value; }
		}
			/// <summary>
			/// Gets or sets the fk_origin_id property
			/// </summary>		
		public uint? FkOriginId 
		{
				get { return GetValue<uint?>(MsgThreadFields.FkOriginId.Field); } 
				set { this[MsgThreadFields.FkOriginId.Field] = value; }
		}
	}
}
