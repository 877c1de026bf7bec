using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Messaging.Entities
{
    /// <summary>
    /// Entity class which represents the entity 'MsgThreadSubject'.<br /><br />
    /// </summary>
    /// <remarks>Generated code, do not modify</remarks>
    public class MsgThreadSubjectEntity : EntityBase, ThreadEventEntity
    {
        #region Construction
        /// <summary>
        /// CTor
        /// </summary>
        public MsgThreadSubjectEntity() : base(EntityFieldsBase<MsgThreadSubjectFields>.Table)
        {
        }
        #endregion

        #region Instance attributes

        /// <summary>
        /// Id
        /// </summary>
        public uint Id
        {
            // All values sit in the base entity's field storage. GetValue's type argument must
            // match each property type.
            get { return GetValue<uint>(MsgThreadSubjectFields.Id.Field); }
            set { this[MsgThreadSubjectFields.Id.Field] = value; }
        }

        /// <summary>
        /// FkThreadEvent
        /// </summary>
        public uint? FkThreadEvent
        {
            // Like the other ThreadEventEntity classes here, this one exposes a nullable
            // FkThreadEvent next to its Id.
            get { return GetValue<uint?>(MsgThreadSubjectFields.FkThreadEvent.Field); }
            set { this[MsgThreadSubjectFields.FkThreadEvent.Field] = value; }
        }

        /// <summary>
        /// Subject
        /// </summary>
        public string Subject
        {
            // No length limit is applied here.
            get { return GetValue<string>(MsgThreadSubjectFields.Subject.Field); }
            set { this[MsgThreadSubjectFields.Subject.Field] = value; }
        }


        #endregion
    }
}
