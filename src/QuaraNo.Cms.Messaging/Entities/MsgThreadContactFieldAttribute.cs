using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Messaging.Entities
{
	/// <summary>
	/// Represents an MsgThreadContact field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class MsgThreadContactFieldAttribute : EntityFieldReferenceAttribute
	{
		/// <summary>
		/// Gets or sets the field index.
		/// </summary>
		public MsgThreadContactFieldIndex FieldIndex { get; set; }

		/// <summary>
		/// Initializes a new instance of the MsgThreadContactFieldAttribute class.
		/// </summary>
		/// <param name="field">The referenced entity field</param>
		public MsgThreadContactFieldAttribute(MsgThreadContactFieldIndex field)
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
			// Each case must return the MsgThreadContactFields member that matches its index. A
			// mismatch points the attribute at the wrong column without raising an error.
			switch(FieldIndex)
			{
				case MsgThreadContactFieldIndex.Id: return MsgThreadContactFields.Id;
				case MsgThreadContactFieldIndex.FkThreadEvent: return MsgThreadContactFields.FkThreadEvent;
				case MsgThreadContactFieldIndex.Deleted: return MsgThreadContactFields.Deleted;
				case MsgThreadContactFieldIndex.Channels: return MsgThreadContactFields.Channels;
				case MsgThreadContactFieldIndex.Comment: return MsgThreadContactFields.Comment;
			}

			// This is reached for any index without a case, including an out-of-range value cast
			// from an integer. Callers get null rather than an exception.
			return null;
			}
		}

	}
}
