using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Messaging.Entities {
    /// <summary>
    /// MsgThreadSubject entity field index enumeration, contains all references (fields) to this entity. 
    /// Use this enumeration in the EntityFieldAttribute to link fields to properties
    /// </summary>
    /// <remarks>Generated code, do not modify</remarks>
    public enum MsgThreadSubjectFieldIndex {
        /// <summary>
        /// Id indicating the 'Id' field of entity MsgThreadSubject
        /// </summary>
        Id = 0,
        /// <summary>
        /// FkThreadEvent indicating the 'FkThreadEvent' field of entity MsgThreadSubject
        /// </summary>
        FkThreadEvent = 1,
        /// <summary>
        /// Subject indicating the 'Subject' field of entity MsgThreadSubject
        /// </summary>
        Subject = 2
    }

    /// <summary>
    /// MsgThreadSubject entity EntityFieldAttribute class, used for attributing properties to fields. 
    /// Make sure the EntityType is set the with correct entity type at subclasses (at table equivalents). 
    /// </summary>
    /// <remarks>Generated code, do not modify</remarks>

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class MsgThreadSubjectFieldAttribute : EntityFieldReferenceAttribute {
        /// <summary>
        /// FieldIndex. This is the definition of the field, is unique because is an enum type and only contains one value
        /// </summary>
        public MsgThreadSubjectFieldIndex FieldIndex { get; set; }
        /// <summary>
        /// CTor.
        /// </summary>
        public MsgThreadSubjectFieldAttribute(MsgThreadSubjectFieldIndex field) : base() {
            // Only the index is stored, and Field looks up the matching field object on every
            // read.
            FieldIndex = field;
        }

        /// <summary>
        /// There are three cases for the three enum members, 0 to 2. Each returns the
        /// MsgThreadSubjectFields member of the same name.
        /// </summary>
        public override iEntityField Field {
            get {
                switch(FieldIndex) {
                    case MsgThreadSubjectFieldIndex.Id:
                        return MsgThreadSubjectFields.Id;
                    case MsgThreadSubjectFieldIndex.FkThreadEvent:
                        return MsgThreadSubjectFields.FkThreadEvent;
                    case MsgThreadSubjectFieldIndex.Subject:
                        return MsgThreadSubjectFields.Subject;
                    // Any other value, such as one cast from an int, returns null instead of
                    // throwing, so callers must check the result. A new enum member needs a case
                    // here too.
                    default:
                        // all enum cases should have been handled above.
                        return null;
                }
            }
        }
    }
}
