using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Messaging.Common.Entities;
using QuaraNo.Common.Collections;
using QuaraNo.Common.Encryption;
using QuaraNo.Common.Locking;
using QuaraNo.Common.Threading;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Messaging.Common {
    /// <summary>
    /// Class definition for message thread context factory with multiple options
    /// </summary>
    [Obsolete("Don't use this class anymore", true)]
    public abstract class MessageThreadFactory : MessageThreadFactoryBase<MessageThreadContext> {
        /// <summary>
        /// Default Constructor
        /// </summary>
        protected MessageThreadFactory() : base() { }

    }

    /// <summary>
    /// Class defined factory for message handling with more centralized and reusable methods for message threads and events
    /// </summary>
    public abstract class MessageThreadFactoryBase<T> : IMessageThreadFactory where T : MessageThreadContext, new() {

        /// <summary>
        /// the lock object
        /// </summary>
        protected readonly ILockByType<uint> ContextLocker;

        /// <summary>
        /// minimum wait time for thread lock
        /// </summary>
        protected const double minimumWaitTime = 0.01;

        /// <summary>
        /// all origins cached
        /// </summary>
        public static CacheMethodOutput<List<MsgThreadOriginEntity>> Origins = new CacheMethodOutput<List<MsgThreadOriginEntity>>() {
            Dependencies = new() { MsgThreadOriginFields.ModifiedOn },
            MethodCall = () => FetchOrigins()
        };

        /// <summary>
        /// Shared static base for per-account notification queries. It keeps only subscriptions
        /// with no EndedOn (rule on the join) and unread notifications, grouped by thread. Account
        /// filters are added per call, never here, because this instance serves every account.
        /// </summary>
        static private readonly QueryParameters NotificationCount = new Query()
                                                                            .SetTable(MsgThreadFields.Table)
                                                                            .AddJoin(new Join(JoinType.JoinInner, MsgThreadOriginFields.Id, MsgThreadFields.FkOrigin))
                                                                            .AddJoin(new Join(JoinType.JoinInner, MsgThreadEventFields.FkThread, MsgThreadFields.Id))
                                                                            .AddJoin(new Join(JoinType.JoinInner, MsgThreadNotificationFields.FkThreadEvent, MsgThreadEventFields.Id))
                                                                            .AddJoin(new Join(JoinType.JoinInner,
                                                                                MsgThreadSubscriptionFields.FkThread,
                                                                                MsgThreadFields.Id,
                                                                                MsgThreadSubscriptionFields.EndedOn == null))
                                                                            .AddCondition(MsgThreadNotificationFields.ReadOn == null)
                                                                            .AddGroup(MsgThreadFields.Id)
                                                                            .Parameters;

        /// <summary>
        /// ReadOn and FkEvent come from the notification table. Any query using this projector must
        /// therefore include that join, which is why callers build on NotificationCount.
        /// </summary>
        static private readonly EntityProjectorMapping<MessageThreadInfoModel> MsgThreadInfoProjector = new EntityProjectorMapping<MessageThreadInfoModel>()
                                                                                                              .Add(m => m.FkThread, MsgThreadFields.Id)
                                                                                                              .Add(m => m.Subject, MsgThreadFields.Description)
                                                                                                              .Add(m => m.Origin, MsgThreadOriginFields.Description)
                                                                                                              .Add(m => m.FkOrigin, MsgThreadOriginFields.Id)
                                                                                                              .Add(m => m.FkOriginId, MsgThreadFields.FkOriginId)
                                                                                                              .Add(m => m.Modified, MsgThreadFields.ModifiedOn)
                                                                                                              .Add(m => m.ReadOn, MsgThreadNotificationFields.ReadOn)
                                                                                                              .Add(m => m.FkEvent, MsgThreadNotificationFields.FkThreadEvent);

        /// <summary>
        /// Default constructor
        /// </summary>
        public MessageThreadFactoryBase() {
            // Both constructors leave RegisteredEvents non-null, since the field initializer runs
            // for each. This one assigns it again and also supplies a NativeLock keyed by origin
            // id.
            RegisteredEvents = new Dictionary<Type, MessageThreadEntityRegistration>();
            ContextLocker = new NativeLock<MessageThreadContext, uint>();
        }

        /// <summary>
        /// A dictionary that will bind the event and registered operations
        /// </summary>
        protected Dictionary<Type, MessageThreadEntityRegistration> RegisteredEvents = new Dictionary<Type, MessageThreadEntityRegistration>();

        /// <summary>
        /// Constructor with a given locker
        /// </summary>
        /// <param name="locker"></param>
        public MessageThreadFactoryBase(ILockByType<uint> locker) {
            // The caller's locker is used as given. A null locker only fails later, when locking
            // is first attempted.
            ContextLocker = locker;
        }

        /// <summary>
        /// If true thread access is restrict to Participants (In participants list), Access is given if the Participant set access is to Everyone (
        /// </summary>
        public virtual MsgThreadAccess? DefaultValueThreadAccess { get; protected set; }

        /// <summary>
        /// If defined this account will be used to create the origin of the CMS
        /// </summary>
        public virtual iAccountModel PrivilegedAccount { get; protected set; }

        /// <summary>
        /// If true will write the Origin on CMS if not present
        /// </summary>
        public virtual bool CreateOriginOnNewThread { get; protected set; }

        /// <summary>
        /// When a new thread is created, show validate if the information required has been added to the thread
        /// </summary>
        public virtual bool RequiresLockOnNewThread { get; protected set; }

        /// <summary>
        /// Defines if the thread context creation should check occurrences of the thread if exists
        /// </summary>
        public virtual bool RequiresLockOnAllExistingThreads { get; protected set; }

        /// <summary>
        /// If false, and requires recheck is true, throws exception
        /// </summary>
        public virtual bool RequiresWaitForLock { get; protected set; }

        /// <summary>
        /// If this value is true, whenever a event is posted on thread a message will be sent even if the event is for the one make the event, this disable for example
        /// creation of a blog on where if a owner of the thread creates a event a repost on post by same person message will be sent
        /// default is false
        /// </summary>
        public virtual bool SendNotificationForEventOwner { get; protected set; }

        /// <summary>
        /// If true, on thread start and there are no subscriptions, then all participants will NOT be subscribed
        /// </summary>
        public virtual bool SetNotificationIfNoneExist { get; protected set; }

        /// <summary>
        /// Validates to see the origin exists
        /// </summary>
        /// <param name="originField"></param>
        protected virtual void ValidateOrigin(iEntityField originField) {
            // Origins are matched on table and field name only. A missing origin is created with
            // the field's StrongName as its description. An existing row is left unchanged, even
            // if its description differs.
            using (EntityHelper helper = EntityHelper.Create()) {
                MsgThreadOriginEntity e = helper.FetchEntity<MsgThreadOriginEntity>(
                        (MsgThreadOriginFields.OriginTable == originField.Field.Parent.Name) &
                        (MsgThreadOriginFields.OriginField == originField.Field.Name)
                    ) ?? new MsgThreadOriginEntity() {
                        OriginTable = originField.Field.Parent.Name,
                        OriginField = originField.Field.Name,
                        Description = originField.Field.StrongName,
                        CreatedOn = DateTime.Now,
                        ModifiedOn = DateTime.Now,
                    };
                if (e.IsNew) {
                    e.Save(helper);
                }
            }
        }

        /// <summary>
        /// Register the event by event entity type and field event
        /// </summary>
        /// <typeparam name="E"></typeparam>
        /// <param name="field"></param>
        protected virtual MessageThreadEntityRegistration Register<E>(iEntityField field) where E : ThreadEventEntity {
            return Register<E>(new MessageThreadEntityRegistration(field));
        }

        /// <summary>
        /// Register the event by event entity type, field event and SendNotifications parameters
        /// </summary>
        /// <typeparam name="E"></typeparam>
        /// <param name="field"></param>
        protected virtual MessageThreadEntityRegistration Register<E>(iEntityField field, bool SendNotifications) where E : ThreadEventEntity {
            return Register<E>(new MessageThreadEntityRegistration(field, SendNotifications));
        }

        /// <summary>
        /// Register the event by generic type and MessageTheadEntityRegistration class
        /// </summary>
        /// <typeparam name="E"></typeparam>
        /// <param name="field"></param>
        /// <exception cref="EntityAlreadyRegisteredException"></exception>
        protected virtual MessageThreadEntityRegistration Register<E>(MessageThreadEntityRegistration field) where E : ThreadEventEntity {
            // Keyed by the event entity type, so each type can have only one registration. A
            // second registration throws instead of overwriting the first.
            if (RegisteredEvents.ContainsKey(typeof(E))) {
                throw new EntityAlreadyRegisteredException();
            }
            RegisteredEvents.Add(typeof(E), field);
            return field;
        }

        /// <summary>
        /// Will retrieve a list of all types from the registered events and add JOIN clauses to the query
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public virtual List<Type> AddRegisteredEventsToQuery(Orm.Query query) {
            List<Type> results = new List<Type>();

            // The returned types and the added joins come from one pass over the dictionary, so
            // their order matches. The left join keeps events that have no row in a registered
            // table.
            foreach (KeyValuePair<Type, MessageThreadEntityRegistration> keyValue in RegisteredEvents) {
                results.Add(keyValue.Key);

                var registration = keyValue.Value;
                query.AddJoin(new Join(JoinType.JoinLeft, registration.EntityField.Field, MsgThreadEventFields.Id.Field));
                // The whole parent table of the registered field is added to the selected fields.
                query.Fields.Add(registration.EntityField.Field.Parent);
            }
            return results;
        }

        /// <summary>
        /// Will loop trough the registered events and append the event relational model node
        /// </summary>
        /// <param name="eventRelation"></param>
        public virtual void AppendRelations(EntityNodeRelationModel<MsgThreadEventEntity> eventRelation) {
            // With no registrations, Relations is left as it was, possibly null.
            if (!RegisteredEvents.IsEmpty()) {
                eventRelation.Relations ??= new List<IEntityRelationalModelNode>();

                foreach (KeyValuePair<Type, MessageThreadEntityRegistration> keyValue in RegisteredEvents) {
                    // The closed generic type is built at run time because the key is only known
                    // as a Type. If the result is not an IEntityRelationalModelNode, the `as` cast
                    // gives null and NullReferenceException is thrown.
                    var relation = (Activator.CreateInstance(typeof(EntityModelNodeRelationship<>).MakeGenericType(keyValue.Key)) as IEntityRelationalModelNode) ?? throw new NullReferenceException();
                    relation.Source = MsgThreadEventFields.Id;
                    relation.Destination = keyValue.Value.EntityField;

                    eventRelation.Relations.Add(relation);
                }
            }
        }

        /// <summary>
        /// Returns the registered events types
        /// </summary>
        /// <returns></returns>
        public virtual List<Type> GetRegisteredEventTypes() {
            // Returns a new list, so changing it does not touch the registry.
            return RegisteredEvents.Keys.ToList();
        }

        /// <summary>
        /// Return the registered event by entity type
        /// </summary>
        /// <param name="entityType"></param>
        /// <returns></returns>
        public virtual MessageThreadEntityRegistration? GetRegistratedEvent(Type entityType) {
            // An unregistered type returns null rather than throwing.
            if (RegisteredEvents.TryGetValue(entityType, out MessageThreadEntityRegistration? entityRegistration)) {
                return entityRegistration;
            } else {
                return null;
            }
        }

        /// <summary>
        /// Returns the Thread context procedure based on the origin field and the actual FK relating to origin record
        /// </summary>
        /// <param name="field"></param>
        /// <param name="account"></param>
        /// <returns></returns>
        protected virtual T GetThreadByOrigin(iEntityField field, iAccountModel account) {
            return GetThreadByOrigin(field, account, null);
        }

        /// <summary>
        /// Returns the Thread context procedure based on the origin field and the actual FK relating to origin record
        /// </summary>
        /// <param name="field"></param>
        /// <param name="account"></param>
        /// <param name="fkOrigin"></param>
        /// <returns></returns>
        protected virtual T GetThreadByOrigin(iEntityField field, iAccountModel account, uint? fkOrigin) {
            // The origin is resolved from the cached list. If the field has no registered origin,
            // OriginUndefinedException is thrown instead of returning a context.
            MsgThreadOriginEntity? origin = GetOriginByField(field);
            if (origin != null) {
                return MessageThreadContext.CreateInstance<T>(this, account, origin, fkOrigin);
            }
            throw new OriginUndefinedException();
        }

        /// <summary>
        /// Returns the Thread context procedure based on the origin field and the actual FK relating to origin record, but using an existing EntityHelper
        /// so no new connection is created
        /// </summary>
        /// <param name="existingHelper"></param>
        /// <param name="field"></param>
        /// <param name="account"></param>
        /// <param name="fkOrigin"></param>
        /// <returns></returns>
        protected virtual T GetThreadByOriginWithExistingHelper(EntityHelper existingHelper, iEntityField field, iAccountModel account, uint? fkOrigin) {
            // If the cache has to be loaded here, the fetch runs on the caller's helper, so no
            // second connection is opened.
            MsgThreadOriginEntity? origin = GetOriginByField(existingHelper, field);
            if (origin != null) {
                return MessageThreadContext.CreateInstance<T>(existingHelper, this, account, origin, fkOrigin);
            }
            throw new OriginUndefinedException();
        }

        /// <summary>
        /// Sets a lock on the thread so the next threads wait till lock is removed
        /// </summary>
        /// <param name="fkOrigin"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public virtual bool SetLock(uint fkOrigin, MessageThreadContext context) {
            // Does not wait. If the lock is held, LockFailedException is thrown, so true is the
            // only value ever returned. Use WaitForLock to block instead.
            if (ContextLocker.GetLock(fkOrigin)) {
                return true;
            }
            throw new LockFailedException();
        }

        /// <summary>
        /// Waits for lock to be released if requested
        /// </summary>
        /// <param name="fkOrigin"></param>
        /// <param name="context"></param>
        /// <exception cref="LockedTimeoutException"></exception>
        public virtual void WaitForLock(uint fkOrigin, MessageThreadContext context) {
            // Waiting has a 10,000 ms budget. Each retry sleeps a random time between 0.01 ms and
            // 100 ms (10,000 / 100), so concurrent waiters do not retry in step. The sleep is
            // taken off the budget before the check, so the timeout throws once less than 0.01 ms
            // is left. Time spent inside GetLock is not counted. At an average of 50 ms, that is
            // roughly 200 attempts.
            double maxWaiting = 10 * 1000;
            var increase = maxWaiting / 100;
            while (!(ContextLocker.GetLock(fkOrigin))) {
                var time = RandomNumber.Double(minimumWaitTime, increase);
                maxWaiting -= time;
                if (maxWaiting <= minimumWaitTime) {
                    throw new LockedTimeoutException();
                }
                Thread.Sleep(TimeSpan.FromMilliseconds(time));
            }
        }

        /// <summary>
        /// Releases the thread lock so others can continue
        /// </summary>
        /// <param name="fkOrigin"></param>
        public virtual void ReleaseLock(uint fkOrigin) {
            // Call this once for each successful SetLock or WaitForLock on the same fkOrigin.
            // Otherwise later callers keep failing or time out.
            ContextLocker.Release(fkOrigin);
        }

        /// <summary>
        /// Static, because Origins is a static field. Being in a generic class, one cache exists
        /// per closed T and is shared by all factory instances of that T.
        /// </summary>
        private static List<MsgThreadOriginEntity> FetchOrigins() {
            using (var helper = EntityHelper.Create()) {
                return FetchOrigins(helper);
            }
        }

        private static List<MsgThreadOriginEntity> FetchOrigins(EntityHelper entityHelper) {
            return entityHelper.FetchCollection<MsgThreadOriginEntity>();
        }

        /// <summary>
        /// Registers an origin on CMS with
        /// </summary>
        /// <param name="entityField"></param>
        /// <param name="description"></param>
        public static void RegisterOrigin(EntityField entityField, string description) {
            // Unlike ValidateOrigin, this lookup also matches on Description. Registering the same
            // table and field under another description therefore inserts a second origin row, and
            // GetOriginByField returns whichever row it meets first.
            using (EntityHelper helper = EntityHelper.Create()) {
                MsgThreadOriginEntity e = helper.FetchEntity<MsgThreadOriginEntity>(
                        (MsgThreadOriginFields.OriginTable == entityField.Field.Parent.Name) &
                        (MsgThreadOriginFields.OriginField == entityField.Field.Name) &
                        (MsgThreadOriginFields.Description == description)
                    ) ?? new MsgThreadOriginEntity() {
                        Description = description,
                        OriginTable = entityField.Field.Parent.Name,
                        OriginField = entityField.Field.Name,
                        ModifiedOn = DateTime.Now,
                        CreatedOn = DateTime.Now,
                    };
                if (e.IsNew) {
                    helper.Save(e);
                }
            }
        }

        /// <summary>
        /// Overridable function that returns an event, used to be replaced as Default Value thread events will not be in repository
        /// </summary>
        /// <param name="context"></param>
        /// <param name="account"></param>
        /// <param name="origin"></param>
        /// <returns></returns>
        public virtual MsgThreadEntity? GetNewThreadEntity(MessageThreadContext context, iAccountModel account, MsgThreadOriginEntity origin) {
            // Default behavior, to be replaced
            return null;
        }

        /// <summary>
        /// Returns an origin by the full entity field
        /// </summary>
        /// <param name="entityField"></param>
        /// <returns></returns>
        protected virtual MsgThreadOriginEntity? GetOriginByField(iEntityField entityField) {
            // Table and field names are compared case-insensitively against the cached origins,
            // and the first match wins.
            foreach (MsgThreadOriginEntity origin in Origins.GetObject()) {
                if (string.Equals(origin.OriginTable, entityField.Field.Parent.Name, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(origin.OriginField, entityField.Field.Name, StringComparison.OrdinalIgnoreCase)) {
                    return origin;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets a existing origin by the next helper used to make the request
        /// </summary>
        /// <param name="entityHelper"></param>
        /// <param name="entityField"></param>
        /// <returns></returns>
        protected virtual MsgThreadOriginEntity? GetOriginByField(EntityHelper entityHelper, iEntityField entityField) {
            // On a cache miss, the origins are loaded through the given helper rather than a new
            // one.
            foreach (MsgThreadOriginEntity origin in Origins.GetObject(entityHelper, () => FetchOrigins(entityHelper))) {
                if (string.Equals(origin.OriginTable, entityField.Field.Parent.Name, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(origin.OriginField, entityField.Field.Name, StringComparison.OrdinalIgnoreCase)) {
                    return origin;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the notification count for an account
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        public static int GetNotificationCount(iAccountModel account) {
            using (EntityHelper helper = EntityHelper.Create()) {
                // Both the subscription and the notification must belong to the account. Filtering
                // only one side would also count rows tied to other accounts.
                var query = Query.Create(NotificationCount)
                                 .AddCondition((MsgThreadSubscriptionFields.FkAccount == account.Id) &
                                               (MsgThreadNotificationFields.FkAccount == account.Id));
                return helper.Count(query);
            }
        }

        /// <summary>
        /// Returns a next parameters object
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        public static List<MessageThreadInfoModel> GetAccountThreadNotification(iAccountModel account) {
            using (EntityHelper helper = EntityHelper.Create()) {
                // Only unread notifications are included (from the base query). Threads are
                // ordered by last modification, newest first, and capped at 10.
                var query = Query.Create(NotificationCount)
                                 .AddCondition((MsgThreadSubscriptionFields.FkAccount == account.Id) &
                                               (MsgThreadNotificationFields.FkAccount == account.Id))
                                 .AddJoin(new Join(JoinType.JoinInner, MsgThreadOriginFields.Id, MsgThreadFields.FkOrigin))
                                 .AddOrder(MsgThreadFields.ModifiedOn, OrderByDirection.OrderDescending)
                                 .AddLimit(10)
                                 .AddField(MsgThreadInfoProjector.Fields());
                return helper.FetchProjection(MsgThreadInfoProjector, query);
            }
        }

        public static List<MessageThreadInfoModel> GetAllAccountThreadNotification(iAccountModel account, int max) {
            using (EntityHelper helper = EntityHelper.Create()) {
                // Clearing the conditions drops the base ReadOn == null filter, so read
                // notifications are returned too. The open-subscription rule is part of the join,
                // not the conditions, so it still applies.
                var query = Query.Create(NotificationCount);
                query.Conditions.Clear();
                query.AddCondition((MsgThreadSubscriptionFields.FkAccount == account.Id))
                    .AddCondition(MsgThreadNotificationFields.FkAccount == account.Id)
                    .AddOrder(new LiteralExpression($"{MsgThreadNotificationFields.ReadOn.Field.StrongName} is null desc"))
                    .AddOrder(MsgThreadEventFields.CreatedOn, OrderByDirection.OrderDescending)
                    .AddGroup(MsgThreadNotificationFields.ReadOn)
                    .AddGroup(MsgThreadNotificationFields.FkThreadEvent)
                    .AddLimit(max)
                    .AddField(MsgThreadInfoProjector.Fields());
                return helper.FetchProjection(MsgThreadInfoProjector, query);
            }
        }



        /// <summary>
        /// Returns all subscriptions by account, not ended and created before now
        /// </summary>
        /// <typeparam name="M"></typeparam>
        /// <param name="projector"></param>
        /// <param name="account"></param>
        /// <param name="pager"></param>
        /// <param name="Origins">tests if the origin is on given list if list is not empty</param>
        /// <param name="orderMostRelevant">true, orders by mostly modified on, false orders desc by description</param>
        /// <returns></returns>
        public static List<M> GetAccountSubscriptions<M>(EntityProjectorMapping<M> projector, iAccountModel account, iPagerModel pager, List<uint> Origins, bool orderMostRelevant) where M : new() {
            using (EntityHelper helper = EntityHelper.Create()) {
                // Only open subscriptions created before now are included, so future-dated ones
                // are skipped. Ordering is either newest-modified first or description A to Z.
                var query = new Orm.Query()
                                .SetTable(MsgThreadFields.Table)
                                .AddJoin(new Join(JoinType.JoinInner, MsgThreadSubscriptionFields.FkThread, MsgThreadFields.Id))
                                .AddJoin(new Join(JoinType.JoinInner, MsgThreadOriginFields.Id, MsgThreadFields.FkOrigin))
                                .AddCondition((MsgThreadSubscriptionFields.FkAccount == account.Id) &
                                              (MsgThreadSubscriptionFields.CreatedOn < DateTime.Now) &
                                              (MsgThreadSubscriptionFields.EndedOn == DBNull.Value))
                                .AddOrder(orderMostRelevant ? MsgThreadFields.ModifiedOn : MsgThreadFields.Description, orderMostRelevant ? OrderByDirection.OrderDescending : OrderByDirection.OrderAscending)
                                .AddGroup(MsgThreadFields.Id)
                                .AddGroup(MsgThreadFields.FkOrigin)
                                .AddGroup(MsgThreadFields.FkOriginId)
                                .AddField(projector.Fields());

                // An empty list means no origin filter. This parameter hides the static Origins
                // cache inside the method.
                if (!Origins.IsEmpty()) {
                    query.AddCondition(MsgThreadFields.FkOrigin == Origins);
                }
                return helper.FetchProjection(projector, query, pager);
            }
        }

        /// <summary>
        /// Tries to call unsubscribe by settings date to now on current thread
        /// </summary>
        /// <param name="account"></param>
        /// <param name="threadId"></param>
        /// <returns></returns>
        public static bool Unsubscribe(iAccountModel account, uint threadId) {
            using (EntityHelper helper = EntityHelper.Create()) {
                // Only open subscriptions are closed. The result is false when the account has no
                // open subscription on the thread, including when it was already unsubscribed.
                return helper.UpdateDirect(new MsgThreadSubscriptionEntity() {
                    EndedOn = DateTime.Now
                }, (MsgThreadSubscriptionFields.FkAccount == account.Id) &
                   (MsgThreadSubscriptionFields.FkThread == threadId) &
                   (MsgThreadSubscriptionFields.EndedOn == DBNull.Value)) > 0;
            }
        }

    }

    /// <summary>
    /// Sample model for notification and thread info retrieval
    /// </summary>
    public class MessageThreadInfoModel {
        /// <summary>
        /// Message thread dentifier
        /// </summary>
        public uint? FkThread { get; set; }

        /// <summary>
        /// Last event fk
        /// </summary>
        public uint? FkEvent { get; set; }

        /// <summary>
        /// Gets the FkOrigin
        /// </summary>
        public uint? FkOrigin { get; set; }

        /// <summary>
        /// Gets the Origin name
        /// </summary>
        public string? Origin { get; set; }

        /// <summary>
        /// id of origin that registered the event
        /// </summary>
        public uint? FkOriginId { get; set; }

        /// <summary>
        /// Last modification on context when event occurred
        /// </summary>
        public DateTime? Modified { get; set; }

        /// <summary>
        /// Created date if used, mostly used to query events and display them
        /// This property will not be returned on serialization
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public DateTime? CreatedOn { get; set; }

        /// <summary>
        /// Date read if notification fetched was read by account, otherwise this field is unread
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public DateTime? ReadOn { get; set; }

        /// <summary>
        /// True if ReadOn if null
        /// </summary>
        public bool Unread { get { return ReadOn == null; } }

        /// <summary>
        /// Subject of notification
        /// </summary>
        public string? Subject { get; set; }

        /// <summary>
        /// Message or description of the notification
        /// </summary>
        public string? Description { get; set; }
    }

}
