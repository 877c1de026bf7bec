using System;
using System.Collections.Generic;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Messaging.Entities;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Messaging;
/// <summary>
/// Settings, event registrations and per-origin locking for message thread creation; the lock
/// members take an origin id, so one origin's threads share a lock.
/// </summary>
public interface IMessageThreadFactory
{
	MsgThreadAccess? DefaultValueThreadAccess { get; }
	iAccountModel PrivilegedAccount { get; }

	bool CreateOriginOnNewThread { get; }

	bool RequiresLockOnNewThread { get; }
	bool RequiresLockOnAllExistingThreads { get; }
	bool RequiresWaitForLock { get; }

	bool SendNotificationForEventOwner { get; }
	bool SetNotificationIfNoneExist { get; }

	List<Type> AddRegisteredEventsToQuery(QuaraNo.Orm.Query query);
	List<Type> GetRegisteredEventTypes();

	MessageThreadEntityRegistration? GetRegistratedEvent(Type entityType);

	/// <summary>
	/// Set lock for thread operations
	/// </summary>
	bool SetLock(uint fkOrigin, MessageThreadContext context);

	/// <summary>
	/// Wait till lock for thread operations, is cleared
	/// </summary>
	void WaitForLock(uint fkOrigin, MessageThreadContext context);

	/// <summary>
	/// Clear lock for thread operations
	/// </summary>
	void ReleaseLock(uint fkOrigin);

	/// <summary>
	/// The origin is nullable, so a thread can be built without one.
	/// </summary>
	MsgThreadEntity GetNewThreadEntity(MessageThreadContext context, iAccountModel account, MsgThreadOriginEntity? origin);
}
