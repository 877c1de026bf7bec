using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Messaging.Entities
{
	/// <summary>
	/// Represents an MsgThreadEventTag field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class MsgThreadEventTagFieldAttribute : EntityFieldReferenceAttribute
	{
		/// <summary>
		/// Gets or sets the field index.
		/// </summary>
		public MsgThreadEventTagFieldIndex FieldIndex { get; set; }

		/// <summary>
		/// Initializes a new instance of the MsgThreadEventTagFieldAttribute class.
		/// </summary>
		/// <param name="field">The referenced entity field</param>
		public MsgThreadEventTagFieldAttribute(MsgThreadEventTagFieldIndex field)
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
			// Each of the four cases must name the matching MsgThreadEventTagFields member, or the
			// attribute refers to a different column without error.
			switch(FieldIndex)
			{
				case MsgThreadEventTagFieldIndex.Id: return MsgThreadEventTagFields.Id;
				case MsgThreadEventTagFieldIndex.FkThreadEvent: return MsgThreadEventTagFields.FkThreadEvent;
				case MsgThreadEventTagFieldIndex.FkTag: return MsgThreadEventTagFields.FkTag;
				case MsgThreadEventTagFieldIndex.State: return MsgThreadEventTagFields.State;
			}

			// Any index without a case yields null rather than throwing, so callers must check the
			// result.
			return null;
			}
		}

	}
}
