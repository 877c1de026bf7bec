using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Messaging.Entities {
    /// <summary>
    /// MsgThreadOrigin entity field index enumeration, contains all references (fields) to this entity. 
    /// Use this enumeration in the EntityFieldAttribute to link fields to properties
    /// </summary>
    /// <remarks>Generated code, do not modify</remarks>
    public enum MsgThreadOriginFieldIndex {
        /// <summary>
        /// Id indicating the 'Id' field of entity MsgThreadOrigin
        /// </summary>
        Id = 0,
        /// <summary>
        /// Description indicating the 'Description' field of entity MsgThreadOrigin
        /// </summary>
        Description = 1,
        /// <summary>
        /// OriginTable indicating the 'OriginTable' field of entity MsgThreadOrigin
        /// </summary>
        OriginTable = 2,
        /// <summary>
        /// OriginField indicating the 'OriginField' field of entity MsgThreadOrigin
        /// </summary>
        OriginField = 3,
        /// <summary>
        /// CreatedOn indicating the 'CreatedOn' field of entity MsgThreadOrigin
        /// </summary>
        CreatedOn = 4,
        /// <summary>
        /// ModifiedOn indicating the 'ModifiedOn' field of entity MsgThreadOrigin
        /// </summary>
        ModifiedOn = 5
    }

    /// <summary>
    /// MsgThreadOrigin entity EntityFieldAttribute class, used for attributing properties to fields. 
    /// Make sure the EntityType is set the with correct entity type at subclasses (at table equivalents). 
    /// </summary>
    /// <remarks>Generated code, do not modify</remarks>

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class MsgThreadOriginFieldAttribute : EntityFieldReferenceAttribute {
        /// <summary>
        /// FieldIndex. This is the definition of the field, is unique because is an enum type and only contains one value
        /// </summary>
        public MsgThreadOriginFieldIndex FieldIndex { get; set; }
        /// <summary>
        /// CTor.
        /// </summary>
        public MsgThreadOriginFieldAttribute(MsgThreadOriginFieldIndex field) : base() {
            // Only the index is stored, and Field resolves it anew on every read.
            FieldIndex = field;
        }

        /// <summary>
        /// Each case returns the MsgThreadOriginFields member of the same name, so the enum names
        /// and the Fields members must stay in step. Enum arguments of attributes are compiled as
        /// their numbers, so renumbering a member from 0 to 5 changes which field an already
        /// compiled attribute points to.
        /// </summary>
        public override iEntityField Field {
            get {
                switch(FieldIndex) {
                    case MsgThreadOriginFieldIndex.Id:
                        return MsgThreadOriginFields.Id;
                    case MsgThreadOriginFieldIndex.Description:
                        return MsgThreadOriginFields.Description;
                    case MsgThreadOriginFieldIndex.OriginTable:
                        return MsgThreadOriginFields.OriginTable;
                    case MsgThreadOriginFieldIndex.OriginField:
                        return MsgThreadOriginFields.OriginField;
                    case MsgThreadOriginFieldIndex.CreatedOn:
                        return MsgThreadOriginFields.CreatedOn;
                    case MsgThreadOriginFieldIndex.ModifiedOn:
                        return MsgThreadOriginFields.ModifiedOn;
                    // Any value outside 0 to 5, such as one cast from an int, yields null instead
                    // of an exception. A new enum member needs its own case or it ends up here
                    // too.
                    default:
                        // all enum cases should have been handled above.
                        return null;
                }
            }
        }
    }
}
