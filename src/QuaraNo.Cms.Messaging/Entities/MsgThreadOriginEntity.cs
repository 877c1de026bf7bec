/*
 * Maps rows of the table given by MsgThreadOriginFields onto typed properties, with EntityBase
 * receiving that table in the constructor and holding every value. Getters call GetValue<T> and
 * setters assign through the base indexer. Both are keyed by the same descriptor from
 * MsgThreadOriginFields, so a property and its column stay paired only while both accessor lines
 * name the same member. It implements no interface beyond EntityBase.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Messaging.Entities
{
    /// <summary>
    /// Entity class which represents the entity 'MsgThreadOrigin'.<br /><br />
    /// </summary>
    /// <remarks>Generated code, do not modify</remarks>
    public class MsgThreadOriginEntity : EntityBase
    {
        #region Construction
        /// <summary>
        /// CTor
        /// </summary>
        public MsgThreadOriginEntity() : base(EntityFieldsBase<MsgThreadOriginFields>.Table)
        {
        }
        #endregion

        #region Instance attributes

        /// <summary>
        /// Id
        /// </summary>
        public uint Id
        {
            // Id is the only non-nullable property here; the other accessors use nullable or
            // reference types, so null can pass through them.
            get { return GetValue<uint>(MsgThreadOriginFields.Id.Field); }
            set { this[MsgThreadOriginFields.Id.Field] = value; }
        }

        /// <summary>
        /// Description
        /// </summary>
        public string Description
        {
            get { return GetValue<string>(MsgThreadOriginFields.Description.Field); }
            set { this[MsgThreadOriginFields.Description.Field] = value; }
        }

        /// <summary>
        /// OriginTable
        /// </summary>
        public string OriginTable
        {
            get { return GetValue<string>(MsgThreadOriginFields.OriginTable.Field); }
            set { this[MsgThreadOriginFields.OriginTable.Field] = value; }
        }

        /// <summary>
        /// OriginField
        /// </summary>
        public string OriginField
        {
            get { return GetValue<string>(MsgThreadOriginFields.OriginField.Field); }
            set { this[MsgThreadOriginFields.OriginField.Field] = value; }
        }

        /// <summary>
        /// CreatedOn
        /// </summary>
        public DateTime? CreatedOn
        {
            // CreatedOn and ModifiedOn are plain DateTime? values, and nothing in this class fills
            // them, so any code that wants them set must assign the property or the indexer
            // itself.
            get { return GetValue<DateTime?>(MsgThreadOriginFields.CreatedOn.Field); }
            set { this[MsgThreadOriginFields.CreatedOn.Field] = value; }
        }

        /// <summary>
        /// ModifiedOn
        /// </summary>
        public DateTime? ModifiedOn
        {
            get { return GetValue<DateTime?>(MsgThreadOriginFields.ModifiedOn.Field); }
            set { this[MsgThreadOriginFields.ModifiedOn.Field] = value; }
        }


        #endregion
    }
}
