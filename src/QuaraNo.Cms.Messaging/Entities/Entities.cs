/*
 * Defines numbered field indexes for the message-thread tables, each tied by the
 * EnumEntityFieldReference attribute to its matching fields class, plus small enums for thread
 * scope, state, access, message format, contact channels and reminder results. An interface adds a
 * nullable thread-event key to iEntity so that entities attached to a thread event share one
 * shape.
 */
using System;
using QuaraNo.Common;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Messaging.Entities;

/// <summary>
/// Field indexes start at 1 and unassigned members count up from the previous one, so FkThread is
/// 2, CreatedOn 3 and CreatedBy 4.
/// </summary>
[EnumEntityFieldReference(typeof(MsgThreadChatFields))]
public enum MsgThreadChatFieldIndex
{
	Id = 1,
	FkThread,
	CreatedOn,
	CreatedBy
}

public enum MsgThreadChatScope
{
	OneOnOne = 1,
	Public = 2
}
public enum MsgThreadChatState
{
	Opened = 1,
	Closed = 2
}
[EnumEntityFieldReference(typeof(MsgThreadContactFields))]
public enum MsgThreadContactFieldIndex
{
	Id = 1,
	FkThreadEvent,
	Deleted,
	Channels,
	/// <summary>
	/// Deleted is 3 and Channels is 4, and Comment is set to 6, so no member has the value 5.
	/// </summary>
	Comment = 6
}

/// <summary>
/// Channels are bit values and can be combined, e.g. Email | Intern gives 5.
/// </summary>
[Flags]
public enum MsgThreadContactChannel
{
	Email = 1,
	Phone = 2,
	Intern = 4,
	Admin = 8
}
[EnumEntityFieldReference(typeof(MsgThreadEmailFields))]
public enum MsgThreadEmailFieldIndex
{
	Id = 1,
	FkThreadEvent,
	Email = 3
}
[EnumEntityFieldReference(typeof(MsgThreadEmailMsgidFields))]
public enum MsgThreadEmailMsgidFieldIndex
{
	Id = 1,
	FkThread = 2,
	MsgId = 3
}
public enum MsgThreadEntityState
{
	New = 1,
	Update,
	Delete
}
[EnumEntityFieldReference(typeof(MsgThreadEventFields))]
public enum MsgThreadEventFieldIndex
{
	Id = 1,
	FkThread,
	CreatedOn,
	CreatedBy
}

[EnumEntityFieldReference(typeof(MsgThreadEventTagFields))]
public enum MsgThreadEventTagFieldIndex
{
	Id = 1,
	FkThreadEvent = 2,
	FkTag = 3,
	State = 4
}
/// <summary>
/// Unlike MsgThreadEntityState, which starts at 1, these members take the default numbering: New is
/// 0, Update 1 and Delete 2.
/// </summary>
public enum MsgThreadEventTagState
{
	New,
	Update,
	Delete
}
[EnumEntityFieldReference(typeof(MsgThreadEventUpdateFields))]
public enum MsgThreadEventUpdateFieldIndex
{
	Id = 1,
	FkThreadEvent = 2,
	FkThreadEventUpdate = 3

}
[EnumEntityFieldReference(typeof(MsgThreadFields))]
public enum MsgThreadFieldIndex
{
	Id = 1,
	Description,
	Access,
	CreatedOn,
	CreatedBy,
	ModifiedOn,
	ModifiedBy,
	FkOrigin,
	FkOriginId
}
public enum MsgThreadAccess
{
	Public = 1,
	Subscribed = 2
}
[EnumEntityFieldReference(typeof(MsgThreadFilesFields))]
public enum MsgThreadFilesFieldIndex
{
	Id = 1,
	FkThreadEvent = 2,
	Filename = 3,
	FkMimetype = 4,
	FkFileStorage = 5,
	Revision = 6,
	State = 7
}
[EnumEntityFieldReference(typeof(MsgThreadLikeFields))]
public enum MsgThreadLiketFieldIndex
{
	Id = 1,
	FkThread,
	CreatedOn,
	CreatedBy
}
[EnumEntityFieldReference(typeof(MsgThreadLinkFields))]
public enum MsgThreadLinkFieldIndex
{
	Id = 1,
	FkThreadEvent = 2,
	Url = 3
}
[EnumEntityFieldReference(typeof(MsgThreadMessageFields))]
public enum MsgThreadMessageFieldIndex
{
	Id = 1,
	FkThreadEvent = 2,
	Msg = 3,
	MsgFormat = 4,
	MsgState = 5,
	PkMessage = 6

}

public enum MsgThreadMessageFormat
{
	BBCode = 1,
	Text = 2,
	Markdown = 3
}

[EnumEntityFieldReference(typeof(MsgThreadNotificationFields))]
public enum MsgThreadNotificationFieldIndex
{
	Id = 1,
	FkThread,
	FkThreadEvent,
	FkAccount,
	ReadOn,
	ReminderOn

}
[EnumEntityFieldReference(typeof(MsgThreadNotifyAccountFields))]

public enum MsgThreadNotifyAccountFieldIndex
{
	Id = 1,
	FkThreadEvent = 2,
	FkAccount,
	ReadOn
}




public interface ThreadEventEntity : iEntity
{
	uint? FkThreadEvent
	{
		get;
		set;
	}

}



public enum MsgThreadReminderState
{
	/// <summary>
	/// Unknown is marked as the default and has the value 0, so Send is 1 and Failed is 2.
	/// </summary>
	[EnumDefaultValue]
	Unknown,
	Send,
	Failed
}

[EnumEntityFieldReference(typeof(MsgThreadTagFields))]
public enum MsgThreadTagFieldIndex
{
	Id = 1,
	FkThread,
	FkTag,
	DateStart,
	DateEnd
}
