/*
 * Manages one message thread tied to an origin record. CreateInstance supplies an EntityHelper,
 * then SetupInstance loads the stored thread for the origin and foreign id, or prepares a new one,
 * and may take a lock through the factory. Write methods check access, open a transaction lazily
 * through SetTransaction, and save through SaveOrException or UpdateDirect. Read methods build a
 * joined event query, and QueryEvents folds its flat rows into one list per event. Callers finish
 * with Commit or Rollback, which release the lock and clear an owned helper, and then Dispose,
 * which rolls back and disposes an owned helper that is still open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Messaging.Entities;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Messaging
{

    /// <summary>
    /// msgThread is assigned only in SetupInstance, so an instance works on one thread for its
    /// whole life. Build it through CreateInstance so that entityHelper is set before setup runs.
    /// </summary>
    public class MessageThreadContext : IDisposable
    {

        /// <summary>
        /// When true, Commit, Rollback and Dispose clear or dispose entityHelper. CreateInstance
        /// sets it to false when the caller passes its own helper, which leaves that helper's
        /// lifetime to the caller.
        /// </summary>
        public virtual bool OwnerOfEntityHelper { get; set; } = true;

        public virtual IMessageThreadFactory Factory { get; protected set; }
        public virtual EntityHelper entityHelper { get; protected set; }
        public virtual MsgThreadEntity msgThread { get; protected set; }
        public virtual MsgThreadOriginEntity msgOrigin { get; protected set; }
        /// <summary>
        /// Reads through to entityHelper, so this throws after Dispose has set entityHelper to
        /// null.
        /// </summary>
        public virtual bool InTransaction { get { return entityHelper.InTransaction; } }
        /// <summary>
        /// Becomes true after SetLocked or WaitForLock returns. RemoveLock checks it so the factory
        /// lock is released at most once.
        /// </summary>
        public virtual bool LockSet { get; protected set; }
        /// <summary>
        /// Counts each saved event item and each notification set during this context's life;
        /// nothing resets it.
        /// </summary>
        public virtual int Changes { get; private set; }

        public virtual iAccountModel Account { get; protected set; }

        /// <summary>
        /// Passes no foreign origin id, so the main overload accepts this call only when the
        /// factory creates an origin on a new thread.
        /// </summary>
        public static T CreateInstance<T>(IMessageThreadFactory factory, iAccountModel account, MsgThreadOriginEntity origin) where T : MessageThreadContext, new()
        {
            return CreateInstance<T>(factory, account, origin, null);
        }

        public static T CreateInstance<T>(IMessageThreadFactory factory, iAccountModel account, MsgThreadOriginEntity origin, uint? fkOriginId) where T : MessageThreadContext, new()
        {
            return CreateInstance<T>(null, factory, account, origin, fkOriginId);
        }

        /// <summary>
        /// A missing origin, or a null fkOriginId when the factory does not create origins on new
        /// threads, fails before any helper exists. A helper created here belongs to the instance,
        /// and if setup throws, Dispose releases any lock and the owned helper before the exception
        /// is rethrown.
        /// </summary>
        public static T CreateInstance<T>(EntityHelper existingEntityHelper, IMessageThreadFactory factory, iAccountModel account, MsgThreadOriginEntity origin, uint? fkOriginId) where T : MessageThreadContext, new()
        {
            if (origin == null || (fkOriginId == null && !factory.CreateOriginOnNewThread))
            {
                throw new Exception("Origin is missing");
            }

            var me = new T();
            me.entityHelper = existingEntityHelper ?? EntityHelper.Create();
            me.OwnerOfEntityHelper = existingEntityHelper == null;

            try
            {
                return SetupInstance(me, factory, origin, fkOriginId, account);
            }
            catch
            {
                me.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Assigns the collaborators first, because the fetch and the factory hook below read them
        /// from the instance.
        /// </summary>
        protected static T SetupInstance<T>(T me, IMessageThreadFactory factory, MsgThreadOriginEntity origin, uint? fkOriginId, iAccountModel account) where T : MessageThreadContext, new()
        {
            me.msgOrigin = origin;
            me.Factory = factory;
            me.Account = account;

            // A fkOriginId of 0 counts as absent. With 0 and CreateOriginOnNewThread false,
            // control reaches the else branch and throws; with CreateOriginOnNewThread true it
            // goes on and 0 becomes null.
            if (origin != null && ((fkOriginId != null && fkOriginId != 0) || factory.CreateOriginOnNewThread))
            {
                if (fkOriginId == 0)
                {
                    fkOriginId = null;
                }

                // Matches the origin and the foreign id, and leaves out rows whose foreign id is
                // null.
                Query filterQuery = new Query()
                    .SetTable(MsgThreadFields.Table)
                    .AddCondition(MsgThreadFields.FkOrigin == me.msgOrigin.Id & (MsgThreadFields.FkOriginId == fkOriginId & MsgThreadFields.FkOriginId != null));

                // The factory hook runs only when no stored thread is found. If the hook returns
                // null, a plain entity with the factory's default access is used.
                me.msgThread = me.entityHelper.FetchEntity<MsgThreadEntity>(filterQuery) ?? factory.GetNewThreadEntity(me, account, origin) ?? new MsgThreadEntity
                {
                    FkOrigin = origin.Id,
                    FkOriginId = fkOriginId,
                    Access = factory.DefaultValueThreadAccess
                };

                // Locks are keyed by the foreign id, so no lock is taken without one. A new thread
                // is locked when RequiresLockOnNewThread is set; otherwise
                // RequiresLockOnAllExistingThreads decides for both new and existing threads.
                if (fkOriginId != null && me.msgThread.IsNew && factory.RequiresLockOnNewThread)
                {
                    me.AttemptToGetLockByFkOriginId(factory, fkOriginId);
                }
                else if (fkOriginId != null && factory.RequiresLockOnAllExistingThreads)
                {
                    me.AttemptToGetLockByFkOriginId(factory, fkOriginId);
                }
            }
            else
            {
                throw new NullReferenceException();
            }

            return me;
        }

        /// <summary>
        /// Picks between the factory's blocking wait and an immediate set. LockSet turns true only
        /// after the factory call returns, so a throwing call leaves it false. Callers pass a
        /// non-null id.
        /// </summary>
        protected virtual void AttemptToGetLockByFkOriginId(IMessageThreadFactory factory, uint? fkOriginId)
        {
            if (factory.RequiresWaitForLock)
            {
                WaitForLock(fkOriginId.Value);
            }
            else
            {
                SetLocked(fkOriginId.Value);
            }
        }

        /// <summary>
        /// Public way to lock by the thread's stored foreign id. It does nothing for a thread that
        /// has none.
        /// </summary>
        public virtual void SetLocked()
        {
            if (msgThread.FkOriginId != null)
            {
                SetLocked(msgThread.FkOriginId.Value);
            }
        }

        protected virtual void SetLocked(uint id)
        {
            Factory.SetLock(id, this);
            LockSet = true;
        }

        protected virtual void WaitForLock(uint id)
        {
            Factory.WaitForLock(id, this);
            LockSet = true;
        }

        /// <summary>
        /// Selects tags whose link to the thread has no end date, ordered by tag text. Tags builds
        /// each query from these shared parameters and adds the thread id condition.
        /// </summary>
        private static QueryParameters TagQuery = new Query()
            .SetTable(MsgThreadFields.Table)
                .AddJoin(MsgThreadFields.Relation.Tags)
                .AddJoin(MsgThreadTagFields.Relation.Tags)
                .AddCondition(MsgThreadTagFields.DateEnd == null)
                .AddOrder(TagFields.Tag)
            .Parameters;

        /// <summary>
        /// Runs a database query on every access; nothing is cached.
        /// </summary>
        public virtual List<string> Tags
        {
            get
            {
                return entityHelper.FetchListSingleField<string>(TagFields.Tag, Query.Create(TagQuery).AddCondition(MsgThreadFields.Id == msgThread.Id));
            }
        }
        /// <summary>
        /// Opens a transaction only when none is open. Every write method can call it, and all
        /// writes of one context share one transaction until Commit or Rollback.
        /// </summary>
        public virtual void SetTransaction()
        {
            if (!InTransaction)
            {
                entityHelper.Transaction();
            }
        }
        /// <summary>
        /// Null until the first check. After that it holds the result for the rest of this
        /// instance's life, even if a subscription changes later.
        /// </summary>
        protected bool? _AccessValidated = null;
        /// <summary>
        /// Rules in order: a new thread is open to all, the factory's privileged account is
        /// allowed, and a Subscribed thread needs an account with an active subscription. Any other
        /// access value, including none, is allowed. Example: an existing Subscribed thread with
        /// Account null gives false, and each guarded method then throws MsgThreadAccessException.
        /// </summary>
        public virtual bool ValidateThreadAccess()
        {
            if (_AccessValidated != null)
            {
                return _AccessValidated.Value;
            }

            bool allowed = false;

            if (msgThread.IsNew)
            {
                allowed = true;
            }
            else
            {
                if (Factory.PrivilegedAccount != null && Factory.PrivilegedAccount.Id == Account?.Id)
                {
                    allowed = true;
                }
                else
                {
                    // public is default access
                    switch (msgThread.Access ?? MsgThreadAccess.Public)
                    {
                        case MsgThreadAccess.Subscribed:
                            allowed = Account != null && HasSubscription();
                            break;
                        default:
                            allowed = true;
                            break;
                    }
                }
            }

            _AccessValidated = allowed;

            return _AccessValidated.Value;
        }

        /// <summary>
        /// Saves the thread header (created fields only when new, modified fields every time), then
        /// a new event row, then each item whose type the factory has registered, linked to that
        /// event. Unregistered items are skipped without error. Items are saved in list order, and
        /// OnAddEvent runs right after each save, so a callback sees earlier items already stored.
        /// </summary>
        public virtual MsgThreadEventEntity AddEvent(List<ThreadEventEntity> entities)
        {
            if (!ValidateThreadAccess())
            {
                throw new MsgThreadAccessException();
            }

            var now = DateTime.Now;

            if (msgThread.IsNew)
            {
                msgThread.CreatedBy = Account.Id;
                msgThread.CreatedOn = now;
            }

            msgThread.ModifiedBy = Account.Id;
            msgThread.ModifiedOn = now;

            SaveOrException(msgThread);

            MsgThreadEventEntity currentEvent;
            // The event is saved before the loop because each item's FkThreadEvent takes the
            // event's generated Id.
            SaveOrException(currentEvent = GetNewEvent());

            bool sendNotification = false;

            foreach (var thisEvent in entities)
            {
                var eventReg = Factory.GetRegistratedEvent(thisEvent.GetType());
                if (eventReg != null)
                {
                    thisEvent.FkThreadEvent = currentEvent.Id;
                    SaveOrException(thisEvent);

                    Changes++;

                    if (eventReg.SendNotifications == true)
                    {
                        sendNotification = true;
                    }

                    if (eventReg.OnAddEvent != null)
                    {
                        eventReg.OnAddEvent(this, currentEvent, thisEvent);
                    }
                }
            }

            // Notifications are created once per call, even when several items ask for them. When
            // event owners are not notified, the acting account's own unread notifications up to
            // this event are marked read with the same timestamp.
            if (sendNotification)
            {
                AddNewNotification(currentEvent);
            

                if (!Factory.SendNotificationForEventOwner)
                {
                    UpdatePreviousNotificationsToReadCurrentAccount(currentEvent, now);
                }
            }

            return currentEvent;
        }

        /// <summary>
        /// Records a read position. It saves a new event and marks this account's unread
        /// notifications up to that event as read. If none were unread, it inserts an already read
        /// notification for the event, so the position is still stored.
        /// </summary>
        public virtual void AddOrUpdateReadNotificationEventCurrentAccount()
        {
            if (Account == null) throw new ArgumentNullException("Missing account");

            if (!ValidateThreadAccess())
            {
                throw new MsgThreadAccessException();
            }

            SetTransaction();

            MsgThreadEventEntity currentEvent;
            SaveOrException(currentEvent = GetNewEvent());

            if (!UpdatePreviousNotificationsToReadCurrentAccount(currentEvent, currentEvent.CreatedOn.Value))
            {
                SaveOrException(new MsgThreadNotificationEntity
                {
                    FkThread = msgThread.Id,
                    FkThreadEvent = currentEvent.Id,
                    FkAccount = Account.Id,
                    ReadOn = currentEvent.CreatedOn
                });
            }
        }

        /// <summary>
        /// Marks read each unread notification of this account and thread whose event id is not
        /// above the given event; lower ids count as earlier events. Returns true when at least one
        /// row changed.
        /// </summary>
        public virtual bool UpdatePreviousNotificationsToReadCurrentAccount(MsgThreadEventEntity threadEvent, DateTime now)
        {
            if (Account == null) throw new ArgumentNullException("Missing account");
            if (threadEvent == null) throw new ArgumentNullException("Thread event is missing");

            if (!ValidateThreadAccess())
            {
                throw new MsgThreadAccessException();
            }

            SetTransaction();

            return entityHelper.UpdateDirect<MsgThreadNotificationEntity>(
                    new MsgThreadNotificationEntity
                    {
                        ReadOn = now
                    },
                    MsgThreadNotificationFields.FkThread == msgThread.Id &
                        MsgThreadNotificationFields.FkThreadEvent <= threadEvent.Id &
                        MsgThreadNotificationFields.FkAccount == Account.Id &
                        MsgThreadNotificationFields.ReadOn == null
                ) > 0;
        }

        /// <summary>
        /// Works like the method above without the event bound, so every unread notification of
        /// this account in the thread is marked read.
        /// </summary>
        public virtual bool UpdateAllOpenNotificationsToReadCurrentAccount(DateTime now)
        {
            if (Account == null) throw new ArgumentNullException("Missing account");

            if (!ValidateThreadAccess())
            {
                throw new MsgThreadAccessException();
            }

            SetTransaction();
        
            return entityHelper.UpdateDirect<MsgThreadNotificationEntity>(
                    new MsgThreadNotificationEntity
                    {
                        ReadOn = now
                    },
                    MsgThreadNotificationFields.FkThread == msgThread.Id &
                        MsgThreadNotificationFields.FkAccount == Account.Id &
                        MsgThreadNotificationFields.ReadOn == null
                ) > 0;
        }

        /// <summary>
        /// Collects accounts with an active subscription that began no later than the event,
        /// grouped so each account appears once. The acting account is left out unless the factory
        /// notifies event owners. A notification is then set for each account.
        /// </summary>
        public virtual void AddNewNotification(MsgThreadEventEntity threadEvent)
        {
            if (Account == null) throw new ArgumentNullException("Missing account");

            if (!ValidateThreadAccess())
            {
                throw new MsgThreadAccessException();
            }

            SetTransaction();

            Query subscribers = new Query()
                .SetTable(MsgThreadSubscriptionFields.Table)
                .AddCondition(
                     MsgThreadSubscriptionFields.FkThread == msgThread.Id &
                        MsgThreadSubscriptionFields.CreatedOn <= threadEvent.CreatedOn &
                        MsgThreadSubscriptionFields.EndedOn == null
                )
                .AddGroup(MsgThreadSubscriptionFields.FkAccount);

            if (!Factory.SendNotificationForEventOwner)
            {
                subscribers.AddCondition(MsgThreadSubscriptionFields.FkAccount != Account.Id);
            }

            var fkAccounts = entityHelper.FetchListSingleField<uint>(MsgThreadSubscriptionFields.FkAccount, subscribers);

            foreach (var fkAccount in fkAccounts)
            {
                SetNotification(threadEvent, fkAccount);
            }
        }

        /// <summary>
        /// With SetNotificationIfNoneExist, an existing unread notification wins and the method
        /// returns without counting a change. Otherwise existing rows for the account and thread
        /// are updated from the new notification, or one is inserted when none matched. Rows for
        /// earlier events are then deleted. Example: unread row for event 8 and new event 12
        /// returns at once; if row 8 was read, a row for 12 is saved and row 8 removed.
        /// </summary>
        public virtual void SetNotification(MsgThreadEventEntity threadEvent, uint fkAccount)
        {
            SetTransaction();

            var notification = new MsgThreadNotificationEntity
            {
                FkAccount = fkAccount,
                FkThread = msgThread.Id,
                FkThreadEvent = threadEvent.Id,
                ReadOn = null
            };

            var where = MsgThreadNotificationFields.FkThread == notification.FkThread & MsgThreadNotificationFields.FkAccount == notification.FkAccount;

            if (Factory.SetNotificationIfNoneExist)
            {
                if (entityHelper.FetchEntity<MsgThreadNotificationEntity>(
                        where &
                        MsgThreadNotificationFields.ReadOn == null
                    ).Exists())
                {
                    return;
                }

                SaveOrException(notification);
            }
            else
            {
                // Update
                if (entityHelper.UpdateDirect(notification, where) == 0)
                {
                    SaveOrException(notification);
                }
            }

            // Remove old entries
            entityHelper.DeleteEntities<MsgThreadNotificationEntity>(
                MsgThreadNotificationFields.FkThread == notification.FkThread &
                    MsgThreadNotificationFields.FkAccount == notification.FkAccount &
                        MsgThreadNotificationFields.FkThreadEvent < threadEvent.Id);

            Changes++;
        }

        /// <summary>
        /// Applies one subscribe item at the event's time. New or Update (a null state counts as
        /// New) refreshes ModifiedOn of the account's open subscription, or inserts an open one
        /// when none was updated. Delete closes open subscriptions by setting EndedOn and
        /// ModifiedOn. Other states do nothing.
        /// </summary>
        public virtual void UpdateSubscriptionOnEvent(MsgThreadSubscribeEntity subscribe, MsgThreadEventEntity threadEvent)
        {
            SetTransaction();

            var fkAccount = subscribe.FkAccount.Value;
            var now = threadEvent.CreatedOn.Value;

            switch (subscribe.State ?? MsgThreadEntityState.New)
            {
                case MsgThreadEntityState.New:
                case MsgThreadEntityState.Update:
                    var modified = new MsgThreadSubscriptionEntity
                    {
                        ModifiedOn = threadEvent.CreatedOn,
                    };

                    // In case there is an existing record, try to update it.
                    if (entityHelper.UpdateDirect(modified,
                            MsgThreadSubscriptionFields.FkAccount == fkAccount &
                            MsgThreadSubscriptionFields.FkThread == msgThread.Id &
                            MsgThreadSubscriptionFields.EndedOn == DBNull.Value) == 0)
                    {
                        // New record!
                        modified.CreatedOn = threadEvent.CreatedOn;
                        modified.EndedOn = null;
                        modified.ModifiedOn = threadEvent.CreatedOn;
                        modified.FkAccount = fkAccount;
                        modified.FkThread = msgThread.Id;

                        SaveOrException(modified);
                    }
                break;
                case MsgThreadEntityState.Delete:
                    var delete = new MsgThreadSubscriptionEntity
                    {
                        ModifiedOn = threadEvent.CreatedOn,
                        EndedOn = threadEvent.CreatedOn
                    };

                    entityHelper.UpdateDirect(delete,
                        MsgThreadSubscriptionFields.FkAccount == fkAccount &
                        MsgThreadSubscriptionFields.FkThread == msgThread.Id &
                        MsgThreadSubscriptionFields.EndedOn == DBNull.Value);

                break;
            }
        }

        /// <summary>
        /// Builds the event without saving it. CreatedOn is the current local time, which callers
        /// reuse as the timestamp for notifications and read markers.
        /// </summary>
        protected virtual MsgThreadEventEntity GetNewEvent()
        {
            if (Account == null) throw new ArgumentNullException("Missing account");

            if (!ValidateThreadAccess())
            {
                throw new MsgThreadAccessException();
            }

            return new MsgThreadEventEntity
            {
                FkThread = msgThread.Id,
                CreatedBy = Account.Id,
                CreatedOn = DateTime.Now
            };
        }

        public virtual Dictionary<MsgThreadEventEntity, List<iEntity>> GetEvents()
        {
            return GetEvents(null, (MsgThreadEventEntity)null);
        }

        public virtual Dictionary<MsgThreadEventEntity, List<iEntity>> GetEvents(MsgThreadEventEntity optionalEventEntity)
        {
            return GetEvents(null, optionalEventEntity);
        }

        /// <summary>
        /// fromEvent keeps events whose id is at least that value, and an existing
        /// optionalEventEntity narrows the result to that single event. Access is checked against
        /// this context's thread.
        /// </summary>
        public virtual Dictionary<MsgThreadEventEntity, List<iEntity>> GetEvents(uint? fromEvent, MsgThreadEventEntity optionalEventEntity)
        {
            if (!ValidateThreadAccess())
            {
                throw new MsgThreadAccessException();
            }

            var query = GetEventQuery(msgThread.Id);

            if (fromEvent != null)
            {
                query.AddCondition(MsgThreadEventFields.Id >= fromEvent);
            }

            if (optionalEventEntity.Exists())
            {
                query.AddCondition(MsgThreadEventFields.Id == optionalEventEntity.Id);
            }

            var customEvents = AddRegisteredEventsToQuery(query);

            return QueryEvents(query, customEvents);
        }

        /// <summary>
        /// Loads the listed events of this thread and returns them sorted by their position in
        /// orderedEventList. Ids that are not found are simply absent.
        /// </summary>
        public virtual Dictionary<MsgThreadEventEntity, List<iEntity>> GetEvents(List<uint> orderedEventList)
        {
            if (!ValidateThreadAccess())
            {
                throw new MsgThreadAccessException();
            }

            var query = GetEventQuery(msgThread.Id)
                .AddCondition(MsgThreadEventFields.Id == orderedEventList);

            var customEvents = AddRegisteredEventsToQuery(query);

            var result = QueryEvents(query, customEvents);

            return result
                .OrderBy(d => orderedEventList.IndexOf(d.Key.Id))
                .ToDictionary(k => k.Key, v => v.Value);
        }

        /// <summary>
        /// registerMoreTypes can add joins to the query and types to the list before the query
        /// runs, so QueryEvents also extracts those types.
        /// </summary>
        public virtual Dictionary<MsgThreadEventEntity, List<iEntity>> GetEvents(List<uint> orderedEventList,  Action<Query, List<Type>> registerMoreTypes)
        {
            if (!ValidateThreadAccess())
            {
                throw new MsgThreadAccessException();
            }

            var query = GetEventQuery(msgThread.Id)
                .AddCondition(MsgThreadEventFields.Id == orderedEventList);
            
            return GetEvents(query, orderedEventList, registerMoreTypes);
        }

        /// <summary>
        /// Reads events across the given threads. The access check still concerns this context's
        /// own thread.
        /// </summary>
        public virtual Dictionary<MsgThreadEventEntity, List<iEntity>> GetEvents(List<uint> fkMsgThread, List<uint> orderedEventList, Action<Query, List<Type>> registerMoreTypes)
        {
            if (!ValidateThreadAccess())
            {
                throw new MsgThreadAccessException();
            }

            var query = GetEventQuery(fkMsgThread)
                .AddCondition(MsgThreadEventFields.Id == orderedEventList);

            return GetEvents(query, orderedEventList, registerMoreTypes);
        }

        /// <summary>
        /// Does no access check of its own; the overloads above check before calling it.
        /// </summary>
        public virtual Dictionary<MsgThreadEventEntity, List<iEntity>> GetEvents(Query query, List<uint> orderedEventList, Action<Query, List<Type>> registerMoreTypes)
        {
            var customEvents = AddRegisteredEventsToQuery(query);

            if (registerMoreTypes != null)
            {
                registerMoreTypes(query, customEvents);
            }

            var result = QueryEvents(query, customEvents);

            return result
                .OrderBy(d => orderedEventList.IndexOf(d.Key.Id))
                .ToDictionary(k => k.Key, v => v.Value);
        }

        public virtual Dictionary<MsgThreadEventEntity, List<iEntity>> GetEvents(uint? fromEvent, Action<Query, List<Type>> registerMoreTypes)
        {
            if (!ValidateThreadAccess())
            {
                throw new MsgThreadAccessException();
            }

            var query = GetEventQuery(msgThread.Id);

            if (fromEvent != null)
            {
                query.AddCondition(MsgThreadEventFields.Id >= fromEvent);
            }

            var customEvents = AddRegisteredEventsToQuery(query);

            if (registerMoreTypes != null)
            {
                registerMoreTypes(query, customEvents);
            }

            return QueryEvents(query, customEvents);
        }

        protected Query GetEventQuery(uint fkMsgThread)
        {
            return GetEventQuery().AddCondition(MsgThreadEventFields.FkThread == fkMsgThread);
        }

        protected Query GetEventQuery(List<uint> fkMsgThread)
        {
            return GetEventQuery().AddCondition(MsgThreadEventFields.FkThread == fkMsgThread);
        }

        /// <summary>
        /// Joins each event to its author account and its notifications and orders by creation
        /// time, then id. Rows of one event therefore come together, which QueryEvents depends on.
        /// </summary>
        protected Query GetEventQuery()
        {
            return new Query()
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
        }

        protected virtual List<Type> AddRegisteredEventsToQuery(Query query)
        {
            return Factory.AddRegisteredEventsToQuery(query);
        }

        /// <summary>
        /// Folds joined rows into one entry per event. One event can yield several rows, one per
        /// notification or joined item, so a new entry starts only when the event id changes. This
        /// needs the rows of an event to be adjacent, and the CreatedOn then Id order provides
        /// that. Each list holds the author account first if present, then notifications and
        /// registered items, each added once by id.
        /// </summary>
        protected virtual Dictionary<MsgThreadEventEntity, List<iEntity>> QueryEvents(Query query, List<Type> registeredEntityTypes)
        {
            var result = new Dictionary<MsgThreadEventEntity, List<iEntity>>();
            MsgThreadEventEntity msgEvent = null;
            AccountEntity account = null;
            MsgThreadNotificationEntity notification = null;
            List<iEntity> eventItems = null;

            entityHelper.FetchWithDelegate(query, (recordNumber, values) =>
            {
                var eventId = values[MsgThreadEventFields.Id.Field].To<uint>();

                if (msgEvent == null || msgEvent.Id != eventId)
                {
                    msgEvent = new MsgThreadEventEntity();
                    msgEvent.SetValues(values);
                    eventItems = new List<iEntity>();
                    result.Add(msgEvent, eventItems);

                    account = new AccountEntity();
                    account.SetValues(values);
                    // A row without a joined account gives an entity that does not exist or has Id
                    // 0, and is skipped.
                    if (account.Exists() && account.Id != 0)
                    {
                        eventItems.Add(account);
                    }
                }

                notification = new MsgThreadNotificationEntity();
                notification.SetValues(values);
                if (notification.Exists() && notification.Id != 0 && !eventItems.OfType<MsgThreadNotificationEntity>().Any(n => n.Id == notification.Id))
                {
                    eventItems.Add(notification);
                }

                foreach (var entityType in registeredEntityTypes)
                {
                    // A new instance is made per row just to read the type's primary key. It is
                    // kept only when its key is non-zero and the list holds no item of that type
                    // with that key.
                    iEntity item = Activator.CreateInstance(entityType) as iEntity;
                    var primKeyValue = values.ByField<uint>(item.MetaDataTable.PrimaryKey);

                    if (primKeyValue != 0 && eventItems.FirstOrDefault(e => e.GetType() == entityType && e[e.MetaDataTable.PrimaryKey].Equals(primKeyValue)) == null)
                    {
                        item.SetValues(values);
                        eventItems.Add(item);
                    }
                }
            });

            return result;
        }

        /// <summary>
        /// Counts active subscriptions of any account on the thread.
        /// </summary>
        public virtual bool HasSubscriptions()
        {
            return entityHelper.Count<MsgThreadSubscriptionEntity>(
                MsgThreadSubscriptionFields.FkThread == msgThread.Id &
                    MsgThreadSubscriptionFields.EndedOn == DBNull.Value) > 0;
        }

        /// <summary>
        /// Used by ValidateThreadAccess for Subscribed threads, and needs Account to be set.
        /// </summary>
        public virtual bool HasSubscription()
        {
            return entityHelper.Count<MsgThreadSubscriptionEntity>(
                MsgThreadSubscriptionFields.FkAccount == Account.Id &
                    MsgThreadSubscriptionFields.FkThread == msgThread.Id &
                    MsgThreadSubscriptionFields.EndedOn == DBNull.Value) > 0;
        }

        /// <summary>
        /// Each save checks access, opens the transaction if needed and turns a failed save result
        /// into an exception carrying the helper's error, so callers can roll back when an
        /// exception is thrown.
        /// </summary>
        protected virtual void SaveOrException(iEntity entity)
        {
            if (!ValidateThreadAccess())
            {
                throw new MsgThreadAccessException();
            }

            SetTransaction();

            var r = entityHelper.Save(entity);
            if (!r.OK)
            {
                throw new Exception(r.Error);
            }
        }

        /// <summary>
        /// Commits only if a transaction is open, and releases the lock afterwards, so the lock is
        /// held until the data is committed. An owned helper is then cleared; a helper passed in by
        /// the caller is left as is.
        /// </summary>
        public virtual void Commit()
        {
            if (InTransaction)
            {
                entityHelper.Commit();
            }

            RemoveLock();

            if (entityHelper != null && OwnerOfEntityHelper)
            {
                entityHelper.Clear();
            }
        }
        public virtual void Rollback()
        {
            if (InTransaction)
            {
                entityHelper.Rollback();
            }

            RemoveLock();

            if (entityHelper != null && OwnerOfEntityHelper)
            {
                entityHelper.Clear();
            }
        }

        /// <summary>
        /// Releases using the thread's stored foreign id and clears the flag so a later Commit,
        /// Rollback or Dispose does not release again.
        /// </summary>
        private void RemoveLock()
        {
            if (LockSet)
            {
                Factory.ReleaseLock(msgThread.FkOriginId.Value);
                LockSet = false;
            }
        }
        /// <summary>
        /// Releases the lock first, then rolls back an open transaction of an owned helper before
        /// disposing it; a borrowed helper keeps its transaction. entityHelper is set to null
        /// either way, so members that use it, including InTransaction, fail after Dispose.
        /// </summary>
        public virtual void Dispose()
        {
            RemoveLock();

            if (entityHelper != null && OwnerOfEntityHelper)
            {
                if (InTransaction)
                {
                    entityHelper.Rollback();
                }

                entityHelper.Dispose();
            }

            entityHelper = null;
        }
        /// <summary>
        /// Projects the thread's active subscribers into SubscriptionAccountModel and leaves out
        /// accounts whose origin is System. The projector supplies the grouping and the selected
        /// fields.
        /// </summary>
        public virtual List<SubscriptionAccountModel> CurrentSubscribers()
        {
            var projector = EntityProjector<SubscriptionAccountModel>.CreateFromModel();

            var subscribers = new Query()
                .SetTable(AccountFields.Table)
                .AddJoin(new Join(JoinType.Inner, MsgThreadSubscriptionFields.FkAccount, AccountFields.Id))
                .AddJoin(new Join(JoinType.Inner, MsgThreadFields.Id, MsgThreadSubscriptionFields.FkThread))
                .AddCondition(
                    MsgThreadFields.Id == msgThread.Id &
                    MsgThreadSubscriptionFields.EndedOn == null &
                     AccountFields.Origin != eAccountOrigin.System)
                .AddGroupingAndFields(projector);

            return projector.Merge(entityHelper, subscribers);
        }
    }
}
