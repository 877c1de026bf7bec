using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Messaging.Entities
{
	/// <summary>
	/// Represents an MsgThreadEvent field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class MsgThreadEventFieldAttribute : EntityFieldReferenceAttribute
	{
		/// <summary>
		/// Gets or sets the field index.
		/// </summary>
		public MsgThreadEventFieldIndex FieldIndex { get; set; }

		/// <summary>
		/// Initializes a new instance of the MsgThreadEventFieldAttribute class.
		/// </summary>
		/// <param name="field">The referenced entity field</param>
		public MsgThreadEventFieldAttribute(MsgThreadEventFieldIndex field)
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
			// Each case must name the MsgThreadEventFields member that matches its index, or the
			// attribute silently refers to another column.
			switch(FieldIndex)
			{
				case MsgThreadEventFieldIndex.Id: return MsgThreadEventFields.Id;
				case MsgThreadEventFieldIndex.FkThread: return MsgThreadEventFields.FkThread;
				case MsgThreadEventFieldIndex.CreatedOn: return MsgThreadEventFields.CreatedOn;
				case MsgThreadEventFieldIndex.CreatedBy: return MsgThreadEventFields.CreatedBy;
			}

			// Any index without a case, such as an integer cast outside the enum, yields null, so
			// callers must check the result.
			return null;
			}
		}

	}
}
