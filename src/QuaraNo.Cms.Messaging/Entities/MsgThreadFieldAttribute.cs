using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Messaging.Entities
{
	/// <summary>
	/// Represents an MsgThread field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class MsgThreadFieldAttribute : EntityFieldReferenceAttribute
	{
		/// <summary>
		/// Gets or sets the field index.
		/// </summary>
		public MsgThreadFieldIndex FieldIndex { get; set; }

		/// <summary>
		/// Initializes a new instance of the MsgThreadFieldAttribute class.
		/// </summary>
		/// <param name="field">The referenced entity field</param>
		public MsgThreadFieldAttribute(MsgThreadFieldIndex field)
		{
			FieldIndex = field;
		}
		
		/// <summary>
		/// Gets the entity field for the refereced field.
		/// </summary>
		public override iEntityField Field
		{
			get
			{
			// There is one case per MsgThreadFieldIndex member, nine in all, matching the nine
			// MsgThreadEntity properties. Each must return its own MsgThreadFields member.
			switch(FieldIndex)
			{
				case MsgThreadFieldIndex.Id: return MsgThreadFields.Id;
				case MsgThreadFieldIndex.Description: return MsgThreadFields.Description;
				case MsgThreadFieldIndex.Access: return MsgThreadFields.Access;
				case MsgThreadFieldIndex.CreatedOn: return MsgThreadFields.CreatedOn;
				case MsgThreadFieldIndex.CreatedBy: return MsgThreadFields.CreatedBy;
				case MsgThreadFieldIndex.ModifiedOn: return MsgThreadFields.ModifiedOn;
				case MsgThreadFieldIndex.ModifiedBy: return MsgThreadFields.ModifiedBy;
				case MsgThreadFieldIndex.FkOrigin: return MsgThreadFields.FkOrigin;
				case MsgThreadFieldIndex.FkOriginId: return MsgThreadFields.FkOriginId;
			}

			// Any index without a case, such as an integer cast outside the enum, yields null
			// instead of an exception, so callers must check for it.
			return null;
			}
		}

	}
}
