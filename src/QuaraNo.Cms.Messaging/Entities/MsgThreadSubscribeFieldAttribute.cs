using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Messaging.Entities {
    /// <summary>
    /// MsgThreadSubscribe entity field index enumeration, contains all references (fields) to this entity. 
    /// Use this enumeration in the EntityFieldAttribute to link fields to properties
    /// </summary>
    /// <remarks>Generated code, do not modify</remarks>
    public enum MsgThreadSubscribeFieldIndex {
        /// <summary>
        /// Id indicating the 'Id' field of entity MsgThreadSubscribe
        /// </summary>
        Id = 0,
        /// <summary>
        /// FkThreadEvent indicating the 'FkThreadEvent' field of entity MsgThreadSubscribe
        /// </summary>
        FkThreadEvent = 1,
        /// <summary>
        /// FkAccount indicating the 'FkAccount' field of entity MsgThreadSubscribe
        /// </summary>
        FkAccount = 2,
        /// <summary>
        /// State indicating the 'State' field of entity MsgThreadSubscribe
        /// </summary>
        State = 3
    }

    /// <summary>
    /// MsgThreadSubscribe entity EntityFieldAttribute class, used for attributing properties to fields. 
    /// Make sure the EntityType is set the with correct entity type at subclasses (at table equivalents). 
    /// </summary>
    /// <remarks>Generated code, do not modify</remarks>

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class MsgThreadSubscribeFieldAttribute : EntityFieldReferenceAttribute {
        /// <summary>
        /// FieldIndex. This is the definition of the field, is unique because is an enum type and only contains one value
        /// </summary>
        public MsgThreadSubscribeFieldIndex FieldIndex { get; set; }
        /// <summary>
        /// CTor.
        /// </summary>
        public MsgThreadSubscribeFieldAttribute(MsgThreadSubscribeFieldIndex field) : base() {
            // The index is the only state, and Field resolves it on each read.
            FieldIndex = field;
        }

        /// <summary>
        /// Maps each of the four members, 0 to 3, to the MsgThreadSubscribeFields member of the
        /// same name. Enum arguments of attributes are compiled as numbers, so renumbering a member
        /// retargets existing usages.
        /// </summary>
        public override iEntityField Field {
            get {
                switch(FieldIndex) {
                    case MsgThreadSubscribeFieldIndex.Id:
                        return MsgThreadSubscribeFields.Id;
                    case MsgThreadSubscribeFieldIndex.FkThreadEvent:
                        return MsgThreadSubscribeFields.FkThreadEvent;
                    case MsgThreadSubscribeFieldIndex.FkAccount:
                        return MsgThreadSubscribeFields.FkAccount;
                    case MsgThreadSubscribeFieldIndex.State:
                        return MsgThreadSubscribeFields.State;
                    // Out-of-range values yield null rather than an exception, so callers must
                    // check. A member added without a case also ends here.
                    default:
                        // all enum cases should have been handled above.
                        return null;
                }
            }
        }
    }
}
