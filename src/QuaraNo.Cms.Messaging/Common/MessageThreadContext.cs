/*
 * Manages one message thread, identified by an origin entity and an origin-side id, for one acting
 * account, using a database helper and a factory that supplies policy flags, locks and registered
 * event types. CreateInstance either borrows an EntityHelper or creates its own, then
 * SetupInstance loads the matching thread row or prepares an unsaved one and may take a lock
 * through the factory. Write methods check thread access, start a transaction lazily through
 * SetTransaction and save through SaveOrException, which throws on failure. Read methods build an
 * event query joined to accounts and notifications, let the factory add registered event tables,
 * and fold the flat rows into one list per event. Callers finish with Commit or Rollback, which
 * release the lock, and with Dispose, which also rolls back and disposes the helper only when this
 * context created it.
 */
using QuaraNo.Orm.Entities;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Messaging.Common.Entities;
using QuaraNo.Orm;
using System;
using System.Collections.Generic;
using QuaraNo.Common.Convert;
using QuaraNo.Common;
using System.Linq;
using QuaraNo.Orm.Entities.Aggregates;

namespace QuaraNo.Cms.Messaging.Common
{
	/// <summary>
	/// Helper to access the database with a good EntityHelper (of a transaction)
	/// that respects the protocol
	/// </summary>
	public class MessageThreadContext : IDisposable
	{
		/// <summary>
		/// Cached result of ValidateThreadAccess; null means not yet computed, and once set every
		/// later check returns it without querying again.
		/// </summary>
		protected bool? _AccessValidated;

		/// <summary>
		/// Shared query parameters for Tags: threads joined through their tag links to the tags,
		/// keeping only links whose DateEnd is null, ordered by tag text. Tags builds a query from
		/// it and adds the thread id condition.
		/// </summary>
		private static QueryParameters TagQuery = new Query()
			.SetTable(MsgThreadFields.Table)
			.AddJoin(MsgThreadFields.Relation.Tags)
			.AddJoin(MsgThreadTagFields.Relation.Tags)
			.AddCondition(MsgThreadTagFields.DateEnd == null)
			.AddOrder(TagFields.Tag)
			.Parameters;

		public virtual IMessageThreadFactory Factory { get; protected set; }

		/// <summary>
		/// Dispose sets this to null, after which members that reach the database can no longer be
		/// used.
		/// </summary>
		public virtual EntityHelper entityHelper { get; protected set; }

		/// <summary>
		/// Either the existing row for the origin and origin id or an unsaved entity (IsNew) that
		/// AddEvent saves first.
		/// </summary>
		public virtual MsgThreadEntity msgThread { get; protected set; }

		public virtual MsgThreadOriginEntity msgOrigin { get; protected set; }

		/// <summary>
		/// Grep transaction-status
		/// </summary>
		public virtual bool InTransaction
		{
			get { return this.entityHelper.InTransaction; }
		}

		/// <summary>
		/// Grep if a lock has been set by us
		/// </summary>
		public virtual bool LockSet { get; protected set; }

		/// <summary>
		/// Grep if the collection has been changed
		/// </summary>
		public virtual int Changes { get; private set; }

		public virtual iAccountModel Account { get; protected set; }

		/// <summary>
		/// Passes no origin id, so CreateInstance only accepts it when the factory has
		/// CreateOriginOnNewThread set.
		/// </summary>
		public static T CreateInstance<T>(IMessageThreadFactory factory, iAccountModel account, MsgThreadOriginEntity origin)
			where T : MessageThreadContext, new()
		{
			return MessageThreadContext.CreateInstance<T>(factory, account, origin, null);
		}

		public static T CreateInstance<T>(IMessageThreadFactory factory, iAccountModel account, MsgThreadOriginEntity origin,
			uint? fkOriginId)
			where T : MessageThreadContext, new()
		{
			return MessageThreadContext.CreateInstance<T>(null, factory, account, origin, fkOriginId);
		}

		/// <summary>
		/// With no helper passed in, the context creates one and owns it; a passed-in helper is
		/// only borrowed and is never committed-cleared or disposed by this context.
		/// </summary>
		public static T CreateInstance<T>(EntityHelper existingEntityHelper, IMessageThreadFactory factory, iAccountModel account, MsgThreadOriginEntity origin,
			uint? fkOriginId)
			 where T : MessageThreadContext, new()
		{
			// An origin id of 0 still counts as present here; SetupInstance treats it as missing.
			if (origin == null || (!fkOriginId.HasValue && !factory.CreateOriginOnNewThread))
			{
				throw new Exception("Origin is missing");
			}

			T me = new T();
			me.entityHelper = existingEntityHelper ?? EntityHelper.Create();
			me.OwnerOfEntityHelper = existingEntityHelper == null;

			try
			{
				// Any failure during setup, including waiting for a lock, disposes the half-built
				// context so its lock and its own helper are released before the exception
				// propagates.
				return MessageThreadContext.SetupInstance(me, factory, origin, fkOriginId, account);
			}
			catch
			{
				me.Dispose();
				throw;
			}
		}

		protected static T SetupInstance<T>(T me, IMessageThreadFactory factory, MsgThreadOriginEntity origin,
			uint? fkOriginId,
			iAccountModel account)
			where T : MessageThreadContext, new()
		{
			me.msgOrigin = origin;
			me.Factory = factory;

			me.Account = account;

			if (origin != null)
			{
				// Setup continues only with a nonzero origin id, or without one when the factory
				// creates origins for new threads.
				if ((fkOriginId.HasValue && fkOriginId != 0) || factory.CreateOriginOnNewThread)
				{
					// 0 is normalised to null so a new thread is not stored with origin id 0.
					if (fkOriginId == 0)
					{
						fkOriginId = null;
					}

					// The extra FkOriginId != null condition keeps rows without an origin id from
					// matching.
					Query query = new Query().SetTable(MsgThreadFields.Table)
						.AddCondition(MsgThreadFields.FkOrigin == me.msgOrigin.Id & MsgThreadFields.FkOriginId == fkOriginId
						& MsgThreadFields.FkOriginId != null);

					// Fallback order: existing row, then an entity the factory builds, then a
					// default entity with origin, origin id and the factory's default access. None
					// of these is saved here.
					me.msgThread = me.entityHelper.FetchEntity<MsgThreadEntity>(query) ??
						factory.GetNewThreadEntity(me, account, origin) ??
						new MsgThreadEntity
						{
							FkOrigin = origin.Id,
							FkOriginId = fkOriginId,
							Access = factory.DefaultValueThreadAccess
						};

					// Locks are only taken when an origin id exists. A new thread is locked if
					// RequiresLockOnNewThread is set; otherwise any thread, new or existing, is
					// locked if RequiresLockOnAllExistingThreads is set.
					if (fkOriginId.HasValue && me.msgThread.IsNew && factory.RequiresLockOnNewThread)
					{
						me.AttemptToGetLockByFkOriginId(factory, fkOriginId);
					}
					else if (fkOriginId.HasValue && factory.RequiresLockOnAllExistingThreads)
					{
						me.AttemptToGetLockByFkOriginId(factory, fkOriginId);
					}
				}
				else
				{
					throw new NullReferenceException();
				}
			}
			else
			{
				throw new NullReferenceException();
			}

			return me;
		}

		/// <summary>
		/// Callers only pass an id with a value. Either path sets LockSet, so RemoveLock releases
		/// the lock later.
		/// </summary>
		protected virtual void AttemptToGetLockByFkOriginId(IMessageThreadFactory factory, uint? fkOriginId)
		{
			if (factory.RequiresWaitForLock)
			{
				this.WaitForLock(fkOriginId.Value);
			}
			else
			{
				this.SetLocked(fkOriginId.Value);
			}
		}

		/// <summary>
		/// Locks by the thread's own origin id; does nothing for a thread without one.
		/// </summary>
		public virtual void SetLocked()
		{
			if (this.msgThread.FkOriginId.HasValue)
			{
				this.SetLocked(this.msgThread.FkOriginId.Value);
			}
		}

		protected virtual void SetLocked(uint id)
		{
			this.Factory.SetLock(id, this);
			this.LockSet = true;
		}

		protected virtual void WaitForLock(uint id)
		{
			this.Factory.WaitForLock(id, this);
			this.LockSet = true;
		}

		/// <summary>
		/// Idempotent: the first write opens the transaction, later calls see InTransaction and do
		/// nothing.
		/// </summary>
		public virtual void SetTransaction()
		{
			if (!this.InTransaction)
			{
				this.entityHelper.Transaction();
			}
		}

		/// <summary>
		/// Rules in order: a new thread is always allowed; the factory's privileged account is
		/// allowed; otherwise a null Access counts as Public, Public is allowed, Subscribed needs
		/// an account with an open subscription, and any other value is denied. Because the result
		/// is cached, a thread that was new at the first check stays allowed after it is saved.
		/// </summary>
		public virtual bool ValidateThreadAccess()
		{
			if (this._AccessValidated.HasValue)
			{
				return this._AccessValidated.GetValueOrDefault();
			}

			bool ok = false;
			if (this.msgThread.IsNew)
			{
				ok = true;
			}
			else if (this.Factory.PrivilegedAccount != null && this.Factory.PrivilegedAccount.Id == this.Account?.Id)
			{
				ok = true;
			}
			else
			{
				switch (this.msgThread.Access ?? MsgThreadAccess.Public)
				{
					case MsgThreadAccess.Public:
						{
							ok = true;
							break;
						}
					case MsgThreadAccess.Subscribed:
						{
							ok = this.Account != null && this.HasSubscription();
							break;
						}
					default:
						{
							ok = false;
							break;
						}
				}
			}

			return (this._AccessValidated = ok).GetValueOrDefault();
		}

		/// <summary>
		/// Needs a non-null Account, since its Id is read directly. Saves the thread, then a new
		/// event, then each entity whose type the factory has registered, tagged with the event id;
		/// entities of unregistered types are skipped. Each saved entity counts one change and runs
		/// its registration's OnAddEvent callback.
		/// </summary>
		public virtual MsgThreadEventEntity AddEvent(List<ThreadEventEntity> entities)
		{
			if (!this.ValidateThreadAccess())
			{
				throw new MsgThreadAccessException();
			}

			// One timestamp serves as both created and modified time of the thread; the event gets
			// its own time in GetNewEvent.
			DateTime now = DateTime.Now;

			if (this.msgThread.IsNew)
			{
				this.msgThread.CreatedBy = this.Account.Id;
				this.msgThread.CreatedOn = now;
			}

			this.msgThread.ModifiedBy = this.Account.Id;
			this.msgThread.ModifiedOn = now;

			// The thread is saved before the event so msgThread.Id is set when GetNewEvent reads
			// it.
			this.SaveOrException(this.msgThread);

			MsgThreadEventEntity currentEvent = this.GetNewEvent();
			this.SaveOrException(currentEvent);

			bool sendNotification = false;
			foreach (ThreadEventEntity entity in entities)
			{
				MessageThreadEntityRegistration reg = this.Factory.GetRegistratedEvent(entity.GetType());
				if (reg != null)
				{
					entity.FkThreadEvent = currentEvent.Id;

					this.SaveOrException(entity);

					this.Changes++;

					// One registration asking for notifications is enough to notify for the whole
					// event.
					if (reg.SendNotifications.GetValueOrDefault())
					{
						sendNotification = true;
					}

					reg.OnAddEvent?.Invoke(this, currentEvent, entity);
				}
			}

			if (sendNotification)
			{
				this.AddNewNotification(currentEvent);
				// When the actor gets no notification of their own event, their older unread
				// notifications in this thread are marked read instead.
				if (!this.Factory.SendNotificationForEventOwner)
				{
					this.UpdatePreviousNotificationsToReadCurrentAccount(currentEvent, now);
				}
			}

			return currentEvent;
		}

		/// <summary>
		/// Records a new event, then marks the account's unread notifications up to it as read; if
		/// none were unread, inserts a notification row that is already read, so the account's read
		/// time is still stored.
		/// </summary>
		public virtual void AddOrUpdateReadNotificationEventCurrentAccount()
		{
			if (this.Account == null)
			{
				throw new ArgumentNullException("Missing account");
			}

			if (!this.ValidateThreadAccess())
			{
				throw new MsgThreadAccessException();
			}

			this.SetTransaction();

			MsgThreadEventEntity currentEvent = this.GetNewEvent();
			this.SaveOrException(currentEvent);

			if (!this.UpdatePreviousNotificationsToReadCurrentAccount(currentEvent, currentEvent.CreatedOn.Value))
			{
				MsgThreadNotificationEntity notification = new MsgThreadNotificationEntity
				{
					FkThread = this.msgThread.Id,
					FkThreadEvent = currentEvent.Id,
					FkAccount = this.Account.Id,
					ReadOn = currentEvent.CreatedOn
				};

				this.SaveOrException(notification);
			}
		}

		public virtual bool UpdatePreviousNotificationsToReadCurrentAccount(MsgThreadEventEntity threadEvent, DateTime now)
		{
			if (this.Account == null)
			{
				throw new ArgumentNullException("Missing account");
			}

			if (threadEvent == null)
			{
				throw new ArgumentNullException("Thread event is missing");
			}

			if (!this.ValidateThreadAccess())
			{
				throw new MsgThreadAccessException();
			}

			this.SetTransaction();

			// Marks every unread notification of this account in this thread whose event id is at
			// most the given one, relying on event ids growing over time. Returns true when at
			// least one row changed.
			return this.entityHelper.UpdateDirect(

				new MsgThreadNotificationEntity { ReadOn = now },

				MsgThreadNotificationFields.FkThread == this.msgThread.Id
				& MsgThreadNotificationFields.FkThreadEvent <= threadEvent.Id
				& MsgThreadNotificationFields.FkAccount == this.Account.Id
				& MsgThreadNotificationFields.ReadOn == null) > 0;
		}

		/// <summary>
		/// Like UpdatePreviousNotificationsToReadCurrentAccount, but without the event bound: every
		/// unread notification of the account in this thread.
		/// </summary>
		public virtual bool UpdateAllOpenNotificationsToReadCurrentAccount(DateTime now)
		{
			if (this.Account == null)
			{
				throw new ArgumentNullException("Missing account");
			}

			if (!this.ValidateThreadAccess())
			{
				throw new MsgThreadAccessException();
			}

			this.SetTransaction();

			return this.entityHelper.UpdateDirect(
				new MsgThreadNotificationEntity { ReadOn = now },
				MsgThreadNotificationFields.FkThread == this.msgThread.Id
				& MsgThreadNotificationFields.FkAccount == this.Account.Id
				& MsgThreadNotificationFields.ReadOn == null) > 0;
		}

		public virtual void AddNewNotification(MsgThreadEventEntity threadEvent)
		{
			if (this.Account == null)
			{
				throw new ArgumentNullException("Missing account");
			}

			if (!this.ValidateThreadAccess())
			{
				throw new MsgThreadAccessException();
			}

			this.SetTransaction();

			// Subscribers whose subscription started by the event time and has not ended, grouped
			// by account so each account is notified once.
			Query query = new Query()
				.SetTable(MsgThreadSubscriptionFields.Table)
				.AddCondition(
					MsgThreadSubscriptionFields.FkThread == this.msgThread.Id
					& MsgThreadSubscriptionFields.CreatedOn <= threadEvent.CreatedOn
					& MsgThreadSubscriptionFields.EndedOn == null)
				.AddGroup(MsgThreadSubscriptionFields.FkAccount);

			if (!this.Factory.SendNotificationForEventOwner)
			{
				query.AddCondition(
					MsgThreadSubscriptionFields.FkAccount != this.Account.Id);
			}

			foreach (uint id in this.entityHelper
				.FetchListSingleField<uint>(MsgThreadSubscriptionFields.FkAccount, query))
			{
				this.SetNotification(threadEvent, id);
			}
		}

		/// <summary>
		/// With SetNotificationIfNoneExist, an unread notification already present is left alone
		/// and nothing else happens; otherwise a new row is inserted. Without it, existing rows for
		/// thread and account are rewritten to this event as unread, inserting one only if none
		/// existed. Afterwards rows for older events of that account are deleted.
		/// </summary>
		public virtual void SetNotification(MsgThreadEventEntity threadEvent, uint fkAccount)
		{
			this.SetTransaction();

			MsgThreadNotificationEntity notification = new MsgThreadNotificationEntity
			{
				FkAccount = fkAccount,
				FkThread = this.msgThread.Id,
				FkThreadEvent = threadEvent.Id,
				ReadOn = null
			};

			ConditionCollection c =
				MsgThreadNotificationFields.FkThread == notification.FkThread
				& MsgThreadNotificationFields.FkAccount == notification.FkAccount;

			if (this.Factory.SetNotificationIfNoneExist)
			{
				if (this.entityHelper.FetchEntity<MsgThreadNotificationEntity>(
					c & MsgThreadNotificationFields.ReadOn == null).Exists())
				{
					// This early return also skips deleting older rows and counting the change.
					return;
				}


				this.SaveOrException(notification);
			}
			else
			{
				if (this.entityHelper.UpdateDirect(notification, c) == 0)
				{
					this.SaveOrException(notification);
				}
			}

			this.entityHelper
					.DeleteEntities<MsgThreadNotificationEntity>(
					MsgThreadNotificationFields.FkThread == notification.FkThread
					& MsgThreadNotificationFields.FkAccount == notification.FkAccount
					& MsgThreadNotificationFields.FkThreadEvent < threadEvent.Id);

			this.Changes++;
		}

		/// <summary>
		/// Requires subscribe.FkAccount. A null State counts as New. New and Update touch
		/// ModifiedOn on the account's open subscription, or insert a fresh open one if there is
		/// none; Delete ends the open subscription at the event time. Other states change nothing.
		/// </summary>
		public virtual void UpdateSubscriptionOnEvent(MsgThreadSubscribeEntity subscribe,
			MsgThreadEventEntity threadEvent)
		{
			this.SetTransaction();

			uint id = subscribe.FkAccount.Value;
			DateTime modified = threadEvent.CreatedOn.Value;

			MsgThreadEntityState state = subscribe.State ?? MsgThreadEntityState.New;
			switch (state)
			{
				case MsgThreadEntityState.New:
				case MsgThreadEntityState.Update:
					{
						MsgThreadSubscriptionEntity update = new MsgThreadSubscriptionEntity
						{
							ModifiedOn = threadEvent.CreatedOn
						};

						if (this.entityHelper.UpdateDirect(update,
							MsgThreadSubscriptionFields.FkAccount == id
							& MsgThreadSubscriptionFields.FkThread == this.msgThread.Id
							& MsgThreadSubscriptionFields.EndedOn == System.DBNull.Value) == 0)
						{
							update.CreatedOn = threadEvent.CreatedOn;
							update.EndedOn = null;
							update.ModifiedOn = threadEvent.CreatedOn;

							update.FkAccount = id;
							update.FkThread = this.msgThread.Id;

							this.SaveOrException(update);
						};
					}
					break;
				case MsgThreadEntityState.Delete:
					{
						MsgThreadSubscriptionEntity update = new MsgThreadSubscriptionEntity
						{
							ModifiedOn = threadEvent.CreatedOn,
							EndedOn = threadEvent.CreatedOn,
						};

						this.entityHelper.UpdateDirect(update,
							MsgThreadSubscriptionFields.FkAccount == id
							& MsgThreadSubscriptionFields.FkThread == this.msgThread.Id
							& MsgThreadSubscriptionFields.EndedOn == System.DBNull.Value);
					}
					break;
			}
		}

		/// <summary>
		/// Builds the event entity without saving it; callers save it so it gets an Id.
		/// </summary>
		protected virtual MsgThreadEventEntity GetNewEvent()
		{
			if (this.Account == null)
			{
				throw new ArgumentNullException("Missing account");
			}

			if (!this.ValidateThreadAccess())
			{
				throw new MsgThreadAccessException();
			}

			return new MsgThreadEventEntity
			{
				FkThread = this.msgThread.Id,
				CreatedBy = this.Account.Id,
				CreatedOn = DateTime.Now
			};
		}

		public virtual Dictionary<MsgThreadEventEntity, List<iEntity>> GetEvents()
		{
			return this.GetEvents(null, (MsgThreadEventEntity)null);
		}

		public virtual Dictionary<MsgThreadEventEntity, List<iEntity>> GetEvents(
			MsgThreadEventEntity optionalEventEntity)
		{
			return this.GetEvents(null, optionalEventEntity);
		}

		/// <summary>
		/// fromEvent is inclusive. An optional event that exists narrows the result to that single
		/// event.
		/// </summary>
		public virtual Dictionary<MsgThreadEventEntity, List<iEntity>> GetEvents(uint? fromEvent, MsgThreadEventEntity optionalEventEntity)
		{
			if (!this.ValidateThreadAccess())
			{
				throw new MsgThreadAccessException();
			}

			Query query = this.GetEventQuery(this.msgThread.Id);

			if (fromEvent.HasValue)
			{
				query.AddCondition(MsgThreadEventFields.Id >= fromEvent);
			}

			if (optionalEventEntity.Exists())
			{
				query.AddCondition(MsgThreadEventFields.Id == optionalEventEntity.Id);
			}

			List<Type> eventTypes = this.AddRegisteredEventsToQuery(query);
			return this.QueryEvents(query, eventTypes);
		}

		/// <summary>
		/// The result is reordered to follow the order of ids in orderedEventList.
		/// </summary>
		public virtual Dictionary<MsgThreadEventEntity, List<iEntity>> GetEvents(List<uint> orderedEventList)
		{
			if (!this.ValidateThreadAccess())
			{
				throw new MsgThreadAccessException();
			}

			Query query = this.GetEventQuery(this.msgThread.Id)
				.AddCondition(MsgThreadEventFields.Id == orderedEventList);

			List<Type> eventTypes = this.AddRegisteredEventsToQuery(query);
			return this.QueryEvents(query, eventTypes)
				.OrderBy(d => orderedEventList.IndexOf(d.Key.Id))
					.ToDictionary(k => k.Key, v => v.Value);
		}

		public virtual Dictionary<MsgThreadEventEntity, List<iEntity>> GetEvents(
			List<uint> orderedEventList, Action<Query, List<Type>> registerMoreTypes)
		{
			if (!this.ValidateThreadAccess())
			{
				throw new MsgThreadAccessException();
			}

			Query query = this.GetEventQuery(this.msgThread.Id);

			query.AddCondition(MsgThreadEventFields.Id == orderedEventList);

			return this.GetEvents(query, orderedEventList, registerMoreTypes);
		}

		/// <summary>
		/// Reads events of several threads, while access is checked against this context's own
		/// thread.
		/// </summary>
		public virtual Dictionary<MsgThreadEventEntity, List<iEntity>> GetEvents(
			List<uint> fkMsgThread, List<uint> orderedEventList, Action<Query, List<Type>> registerMoreTypes)
		{
			if (!this.ValidateThreadAccess())
			{
				throw new MsgThreadAccessException();
			}

			Query query = this.GetEventQuery(fkMsgThread)
				.AddCondition(MsgThreadEventFields.Id == orderedEventList);

			return this.GetEvents(query, orderedEventList, registerMoreTypes);
		}

		/// <summary>
		/// Performs no access check itself; the overloads that call it check first.
		/// registerMoreTypes may add joins and entity types after the registered ones.
		/// </summary>
		public virtual Dictionary<MsgThreadEventEntity, List<iEntity>> GetEvents(
			Query query, List<uint> orderedEventList, Action<Query, List<Type>> registerMoreTypes)
		{
			List<Type> eventTypes = this.AddRegisteredEventsToQuery(query);
			if (registerMoreTypes != null)
			{
				registerMoreTypes(query, eventTypes);
			}

			return this.QueryEvents(query, eventTypes)
				.OrderBy(d => orderedEventList.IndexOf(d.Key.Id))
					.ToDictionary(k => k.Key, v => v.Value);
		}

		public virtual Dictionary<MsgThreadEventEntity, List<iEntity>> GetEvents(
			uint? fromEvent, Action<Query, List<Type>> registerMoreTypes)
		{
			if (!this.ValidateThreadAccess())
			{
				throw new MsgThreadAccessException();
			}

			Query query = this.GetEventQuery(this.msgThread.Id);

			if (fromEvent.HasValue)
			{
				query.AddCondition(MsgThreadEventFields.Id >= fromEvent);
			}

			List<Type> entityTypeList = this.AddRegisteredEventsToQuery(query);

			if (registerMoreTypes != null)
			{
				registerMoreTypes(query, entityTypeList);
			}

			return this.QueryEvents(query, entityTypeList);
		}

		protected Query GetEventQuery(uint fkMsgThread)
		{
			return this.GetEventQuery().AddCondition(MsgThreadEventFields.FkThread == fkMsgThread);
		}

		protected Query GetEventQuery(List<uint> fkMsgThread)
		{
			return this.GetEventQuery().AddCondition(MsgThreadEventFields.FkThread == fkMsgThread);
		}

		/// <summary>
		/// Ordering by CreatedOn then Id keeps all rows of one event next to each other, which
		/// QueryEvents depends on to group them.
		/// </summary>
		protected Query GetEventQuery()
		{
			Query query = new Query()
				.SetTable(MsgThreadEventFields.Table)
				.AddJoin(MsgThreadEventFields.Relation.Account)
				.AddJoin(MsgThreadEventFields.Relation.MsgThreadNotifications)
				.AddField(MsgThreadEventFields.Table)
				.AddField(AccountFields.Id)
				.AddField(AccountFields.Name)
				.AddField(AccountFields.Email)
				.AddField(AccountFields.IsActive)
				.AddField(AccountFields.HasAvatar)
				.AddField(AccountFields.Switches)
				.AddField(MsgThreadNotificationFields.Id)
				.AddField(MsgThreadNotificationFields.FkAccount)
				.AddField(MsgThreadNotificationFields.ReadOn)
				.AddOrder(MsgThreadEventFields.CreatedOn)
				.AddOrder(MsgThreadEventFields.Id);
			return query;
		}

		protected virtual List<Type> AddRegisteredEventsToQuery(Query query)
		{
			return this.Factory.AddRegisteredEventsToQuery(query);
		}

		/// <summary>
		/// Each row is one combination of an event with one joined notification and registered
		/// rows. A new result entry starts when the event id changes. Example: event 7 with
		/// notifications A and B gives two rows; the first creates the entry with the account and
		/// A, the second adds only B.
		/// </summary>
		protected virtual Dictionary<MsgThreadEventEntity, List<iEntity>> QueryEvents(Query query, List<Type> registeredEntityTypes)
		{
			Dictionary<MsgThreadEventEntity, List<iEntity>> result = new Dictionary<MsgThreadEventEntity, List<iEntity>>();

			MsgThreadEventEntity msgEvent = null;
			AccountEntity account = null;
			MsgThreadNotificationEntity notification = null;
			List<iEntity> eventItems = null;

			this.entityHelper.FetchWithDelegate(query,
				delegate (int recordNumber, Dictionary<iMetaDataField, object> values)
				{
					uint primKeyValue = ConvertValue.To<uint>(values[MsgThreadEventFields.Id.Field]);

					if (msgEvent == null || msgEvent.Id != primKeyValue)
					{
						msgEvent = new MsgThreadEventEntity();
						msgEvent.SetValues(values);
						eventItems = new List<iEntity>();
						result.Add(msgEvent, eventItems);

						account = new AccountEntity();
						account.SetValues(values);
						// A missing or zero account id means the left join found no account, so
						// none is added.
						if (account.Exists() && account.Id != 0)
						{
							eventItems.Add(account);
						}
					}

					notification = new MsgThreadNotificationEntity();
					notification.SetValues(values);
					// Notifications are deduplicated by id, since registered joins can repeat the
					// same notification over several rows.
					if (notification.Exists() && notification.Id != 0 && !eventItems.OfType<MsgThreadNotificationEntity>().Any(n => n.Id == notification.Id))
					{
						eventItems.Add(notification);
					}

					foreach (Type entityType in registeredEntityTypes)
					{
						// Each registered type needs a public parameterless constructor. A primary
						// key of 0 means the row has no entity of that type, and type plus key
						// deduplicate repeated rows.
						iEntity entity = Activator.CreateInstance(entityType) as iEntity;
						uint entityId = values.ByField<uint>(entity.MetaDataTable.PrimaryKey);
						if (entityId != 0 && eventItems
							.Where(e => e.GetType() == entityType && e[e.MetaDataTable.PrimaryKey].Equals(entityId))
							.FirstOrDefault() == null)
						{
							entity.SetValues(values);
							eventItems.Add(entity);
						}
					}
				});

			return result;
		}

		/// <summary>
		/// True when any account has an open subscription on this thread.
		/// </summary>
		public virtual bool HasSubscriptions()
		{
			return this.entityHelper.Count<MsgThreadSubscriptionEntity>(
				MsgThreadSubscriptionFields.FkThread == this.msgThread.Id
				& MsgThreadSubscriptionFields.EndedOn == System.DBNull.Value) > 0;
		}

		/// <summary>
		/// Needs a non-null Account; ValidateThreadAccess checks this before calling it.
		/// </summary>
		public virtual bool HasSubscription()
		{
			return this.entityHelper.Count<MsgThreadSubscriptionEntity>(
				MsgThreadSubscriptionFields.FkAccount == this.Account.Id &
				MsgThreadSubscriptionFields.FkThread == this.msgThread.Id &
				MsgThreadSubscriptionFields.EndedOn == System.DBNull.Value) > 0;
		}

		/// <summary>
		/// Queries the database on every read.
		/// </summary>
		public virtual List<string> Tags
		{
			get
			{
				return this.entityHelper.FetchListSingleField<string>(TagFields.Tag,
					Query.Create(TagQuery).AddCondition(MsgThreadFields.Id == this.msgThread.Id));
			}
		}


		/// <summary>
		/// Every save checks access and joins the shared transaction; a failed save throws with the
		/// provider's error text.
		/// </summary>
		protected virtual void SaveOrException(iEntity entity)
		{
			if (!this.ValidateThreadAccess())
			{
				throw new MsgThreadAccessException();
			}

			this.SetTransaction();

			ProviderResult result = this.entityHelper.Save(entity);
			if (!result.OK)
			{
				throw new System.Exception(result.Error);
			}
		}

		/// <summary>
		/// The transaction is committed before the lock is released, so whoever takes the lock next
		/// sees the committed rows.
		/// </summary>
		public virtual void Commit()
		{
			if (this.InTransaction)
			{
				this.entityHelper.Commit();
			}

			this.RemoveLock();

			if (this.entityHelper != null && this.OwnerOfEntityHelper)
			{
				this.entityHelper.Clear();
			}
		}

		public virtual void Rollback()
		{
			if (this.InTransaction)
			{
				this.entityHelper.Rollback();
			}

			this.RemoveLock();

			if (this.entityHelper != null && this.OwnerOfEntityHelper)
			{
				this.entityHelper.Clear();
			}
		}

		/// <summary>
		/// Releases by the thread's origin id, the id the lock was taken for. Clearing LockSet
		/// makes a second call, as in Commit followed by Dispose, do nothing.
		/// </summary>
		private void RemoveLock()
		{
			if (this.LockSet)
			{
				this.Factory.ReleaseLock(this.msgThread.FkOriginId.Value);
				this.LockSet = false;
			}
		}

		/// <summary>
		/// A borrowed helper is left as it is, including any open transaction. After the first call
		/// the helper is null and LockSet false, so a repeated call does nothing.
		/// </summary>
		public virtual void Dispose()
		{
			this.RemoveLock();

			if (this.entityHelper != null && this.OwnerOfEntityHelper)
			{
				if (this.InTransaction)
				{
					this.entityHelper.Rollback();
				}

				this.entityHelper.Dispose();
			}

			this.entityHelper = null;
		}

		/// <summary>
		/// Defaults to true; CreateInstance overwrites it depending on whether a helper was passed
		/// in.
		/// </summary>
		public virtual bool OwnerOfEntityHelper { get; set; } = true;

		/// <summary>
		/// Accounts with an open subscription on this thread, excluding accounts of origin Sys,
		/// grouped so each account appears once.
		/// </summary>
		public virtual List<AccountEntity> CurrentSubscribers()
		{
			Query query = new Query()
				.SetTable(AccountFields.Table)
				.AddJoin(new Join(JoinType.Inner, MsgThreadSubscriptionFields.FkAccount, AccountFields.Id))
				.AddJoin(new Join(JoinType.Inner, MsgThreadFields.Id, MsgThreadSubscriptionFields.FkThread))
				.AddCondition(
				MsgThreadFields.Id == this.msgThread.Id
				& MsgThreadSubscriptionFields.EndedOn == System.DBNull.Value
				& AccountFields.Origin != eAccountOrigin.Sys
				)
				.AddGroup(AccountFields.Id);
			return this.entityHelper.FetchCollection<AccountEntity>(query);
		}
	}
}
