using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Messaging.Entities {
    /// <summary>
    /// MsgThreadNotifyMessage entity field index enumeration, contains all references (fields) to this entity. 
    /// Use this enumeration in the EntityFieldAttribute to link fields to properties
    /// </summary>
    /// <remarks>Generated code, do not modify</remarks>
    public enum MsgThreadNotifyMessageFieldIndex {
        /// <summary>
        /// Id indicating the 'Id' field of entity MsgThreadNotifyMessage
        /// </summary>
        Id = 0,
        /// <summary>
        /// FkThreadEvent indicating the 'FkThreadEvent' field of entity MsgThreadNotifyMessage
        /// </summary>
        FkThreadEvent = 1,
        /// <summary>
        /// Message indicating the 'Message' field of entity MsgThreadNotifyMessage
        /// </summary>
        Message = 2,
        /// <summary>
        /// OriginUrl indicating the 'OriginUrl' field of entity MsgThreadNotifyMessage
        /// </summary>
        OriginUrl = 3,
        /// <summary>
        /// Hash indicating the 'Hash' field of entity MsgThreadNotifyMessage
        /// </summary>
        Hash = 4
    }

    /// <summary>
    /// MsgThreadNotifyMessage entity EntityFieldAttribute class, used for attributing properties to fields. 
    /// Make sure the EntityType is set the with correct entity type at subclasses (at table equivalents). 
    /// </summary>
    /// <remarks>Generated code, do not modify</remarks>

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class MsgThreadNotifyMessageFieldAttribute : EntityFieldReferenceAttribute {
        /// <summary>
        /// FieldIndex. This is the definition of the field, is unique because is an enum type and only contains one value
        /// </summary>
        public MsgThreadNotifyMessageFieldIndex FieldIndex { get; set; }
        /// <summary>
        /// CTor.
        /// </summary>
        public MsgThreadNotifyMessageFieldAttribute(MsgThreadNotifyMessageFieldIndex field) : base() {
            // Only the index is kept. The matching field object is looked up on every read of
            // Field, so the attribute holds no reference to MsgThreadNotifyMessageFields.
            FieldIndex = field;
        }

        /// <summary>
        /// Maps the stored index to the static field of MsgThreadNotifyMessageFields with the same
        /// name. AllowMultiple means one property may carry several of these attributes, and each
        /// is resolved on its own.
        /// </summary>
        public override iEntityField Field {
            get {
                switch(FieldIndex) {
                    case MsgThreadNotifyMessageFieldIndex.Id:
                        return MsgThreadNotifyMessageFields.Id;
                    case MsgThreadNotifyMessageFieldIndex.FkThreadEvent:
                        return MsgThreadNotifyMessageFields.FkThreadEvent;
                    case MsgThreadNotifyMessageFieldIndex.Message:
                        return MsgThreadNotifyMessageFields.Message;
                    case MsgThreadNotifyMessageFieldIndex.OriginUrl:
                        return MsgThreadNotifyMessageFields.OriginUrl;
                    case MsgThreadNotifyMessageFieldIndex.Hash:
                        return MsgThreadNotifyMessageFields.Hash;
                    // Reached only for a value outside the declared members, for example
                    // (MsgThreadNotifyMessageFieldIndex)5, so callers get null and must check for
                    // it. A member added to the enum without a case here also lands here.
                    default:
                        // all enum cases should have been handled above.
                        return null;
                }
            }
        }
    }
}
