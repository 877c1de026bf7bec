/*
 * Tests of MessageThreadContext, each run against the fresh SQLite database that DatabaseTest
 * builds. Most tests post through DatabaseTest.Post, which opens the thread of a tag record as an
 * account, adds one event with its entities and commits. They then read the rows back, either
 * through a new EntityHelper or by opening the thread again. The checks cover what a post saves,
 * rollback, access rules, subscriptions, notifications and their read state, reading events back,
 * tags, and saving or deleting entities inside the thread's transaction.
 */
using Microsoft.Data.Sqlite;
using QuaraNo.Cms.Messaging.Entities;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;
using Xunit;

namespace QuaraNo.Cms.Messaging.Tests
{
	public class ContextTests : DatabaseTest
	{
		[Fact]
		public void AddEventSavesTheThreadTheEventAndItsRegisteredEntities()
		{
			// MsgThreadLinkEntity is not registered by ThreadFactory, so the test expects AddEvent
			// to skip it: the link stays new and no link row is written.
			MsgThreadLinkEntity link = new MsgThreadLinkEntity() { Url = "https://example.org" };
			MsgThreadEventEntity posted = Post(new ThreadFactory(), Alice, 5, new MsgThreadSubjectEntity() { Subject = "Hello" }, Message("Hi"), link);

			using (EntityHelper entityHelper = EntityHelper.Create())
			{
				MsgThreadEntity thread = entityHelper.FetchEntity<MsgThreadEntity>(MsgThreadFields.Id == posted.FkThread)!;
				// The thread is expected to take its creator, its modifier and its ModifiedOn from
				// the first post, with ModifiedOn equal to CreatedOn.
				Assert.Equal((Alice.Id, Alice.Id, thread.CreatedOn), (thread.CreatedBy, thread.ModifiedBy, thread.ModifiedOn));
				// The thread must be created no later than its first event and at most one second
				// before it.
				Assert.InRange(thread.CreatedOn!.Value, posted.CreatedOn!.Value.AddSeconds(-1), posted.CreatedOn.Value);
				Assert.Equal("Hi", entityHelper.FetchEntity<MsgThreadMessageEntity>(MsgThreadMessageFields.FkThreadEvent == posted.Id)!.Msg);
				Assert.Equal("Hello", entityHelper.FetchEntity<MsgThreadSubjectEntity>(MsgThreadSubjectFields.FkThreadEvent == posted.Id)!.Subject);
				Assert.True(link.IsNew);
				Assert.Equal(0, entityHelper.Count<MsgThreadLinkEntity>(MsgThreadLinkFields.Id > 0));
			}
		}

		[Fact]
		public void RollbackLeavesNothingBehind()
		{
			using (MessageThreadContext context = new ThreadFactory().Open(Alice, 5))
			{
				// Nothing is committed here, so Rollback must undo the thread, the event, the
				// message and the subscription that AddEvent wrote.
				context.AddEvent(new List<ThreadEventEntity>() { Message("Hi"), Subscribe(Alice) });
				context.Rollback();
			}

			using (EntityHelper entityHelper = EntityHelper.Create())
			{
				// Id > 0 matches every saved row, so each Count is the table's full row count and
				// the sum must be 0.
				Assert.Equal(0, entityHelper.Count<MsgThreadEntity>(MsgThreadFields.Id > 0) + entityHelper.Count<MsgThreadEventEntity>(MsgThreadEventFields.Id > 0)
					+ entityHelper.Count<MsgThreadMessageEntity>(MsgThreadMessageFields.Id > 0) + entityHelper.Count<MsgThreadSubscriptionEntity>(MsgThreadSubscriptionFields.Id > 0));
			}
		}

		[Fact]
		public void ASubscribedThreadLetsInOnlySubscribersAndThePrivilegedAccount()
		{
			// Access is Subscribed, so only subscribers and the privileged account Carol may use
			// the thread; Alice subscribes with her first post.
			ThreadFactory factory = new ThreadFactory(access: MsgThreadAccess.Subscribed, privileged: Carol);
			Post(factory, Alice, 5, Message("Hi"), Subscribe(Alice));

			using (MessageThreadContext context = factory.Open(Bob, 5))
			{
				// Bob has no subscription, so he is refused both for writing and for reading, and
				// each is expected to throw.
				Assert.False(context.ValidateThreadAccess());
				Assert.Throws<MsgThreadAccessException>(() => context.AddEvent(new List<ThreadEventEntity>() { Message("Let me in") }));
				Assert.Throws<MsgThreadAccessException>(() => context.GetEvents());
			}

			using (MessageThreadContext context = factory.Open(Alice, 5))
			{ Assert.True(context.ValidateThreadAccess()); }

			using (MessageThreadContext context = factory.Open(Carol, 5))
			{ Assert.True(context.ValidateThreadAccess()); }

			// With no account at all, access is refused.
			using (MessageThreadContext context = factory.Open(null, 5))
			{ Assert.False(context.ValidateThreadAccess()); }
		}

		[Fact]
		public void SubscriptionsOpenListAndEnd()
		{
			ThreadFactory factory = new ThreadFactory();
			// All three accounts subscribe to the thread of record 5, and Alice's post is kept for
			// its thread id.
			MsgThreadEventEntity posted = Post(factory, Alice, 5, Message("Hi"), Subscribe(Alice));
			Post(factory, Bob, 5, Subscribe(Bob));
			Post(factory, Carol, 5, Subscribe(Carol));

			using (MessageThreadContext context = factory.Open(Alice, 5))
			{
				Assert.True(context.HasSubscriptions() && context.HasSubscription());
				// Carol is subscribed too, but she is the account made with the System origin, and
				// the list is expected to hold only Alice and Bob in that order.
				Assert.Equal(new[] { "Alice", "Bob" }, context.CurrentSubscribers().Select(s => s.Name));
			}

			// The projection maps the thread id and the origin's description; "Tags" is the
			// description that DatabaseTest registered for the origin.
			EntityProjectorMapping<MessageThreadInfoModel> projector = new EntityProjectorMapping<MessageThreadInfoModel>()
				.Add(m => m.FkThread, MsgThreadFields.Id).Add(m => m.Origin, MsgThreadOriginFields.Description);
			Assert.Equal("Tags", ThreadFactory.GetAccountSubscriptions(projector, Bob, null, new List<uint>(), true).Single().Origin);
			Assert.Empty(ThreadFactory.GetAccountSubscriptions(projector, Bob, null, new List<uint>() { 99 }, false));

			// A subscribe entity in Delete state ends Bob's subscription through the registered
			// callback.
			Post(factory, Bob, 5, Subscribe(Bob, MsgThreadEntityState.Delete));
			// The first call ends Alice's subscription and returns true; the second finds nothing
			// left to end and returns false.
			Assert.True(ThreadFactory.Unsubscribe(Alice, posted.FkThread!.Value));
			Assert.False(ThreadFactory.Unsubscribe(Alice, posted.FkThread!.Value));

			using (MessageThreadContext context = factory.Open(Alice, 5))
			{
				Assert.Empty(context.CurrentSubscribers());
				// The thread is still expected to report subscriptions while Alice herself has
				// none.
				Assert.True(context.HasSubscriptions() && !context.HasSubscription());
			}
		}

		[Fact]
		public void SubscribersAreNotifiedOfAnotherAccountsPost()
		{
			ThreadFactory factory = new ThreadFactory();
			Post(factory, Alice, 5, new MsgThreadSubjectEntity() { Subject = "Hello" }, Subscribe(Alice));
			MsgThreadEventEntity posted = Post(factory, Bob, 5, Message("Hi"), Subscribe(Bob));

			// Alice is notified of Bob's post; Bob is not notified of his own.
			Assert.Equal((1, 0), (ThreadFactory.GetNotificationCount(Alice), ThreadFactory.GetNotificationCount(Bob)));

			using (MessageThreadContext context = factory.Open(Carol, 5))
			{
				// Carol, who has no subscription, posts under the default access.
				context.AddEvent(new List<ThreadEventEntity>() { Message("Hi all") });
				Assert.Equal(3, context.Changes);
			}

			// Carol's later post leaves Alice's only notification pointing at Bob's post, still
			// unread.
			MessageThreadInfoModel info = ThreadFactory.GetAccountThreadNotification(Alice).Single();
			Assert.Equal((posted.FkThread, posted.Id, "Tags", true), (info.FkThread, info.FkEvent, info.Origin, info.Unread));
			Assert.Equal(posted.Id, ThreadFactory.GetAllAccountThreadNotification(Alice, 10).Single().FkEvent);
		}

		[Fact]
		public void ThePosterIsNotifiedOnlyWithSendNotificationForEventOwner()
		{
			// Record 5 uses the default factory, so Alice's own post gives her no notification.
			// Record 6 uses notifyOwner, so she is notified of her own post, and the single
			// notification carries record 6 as its origin id.
			Post(new ThreadFactory(), Alice, 5, Message("Hi"), Subscribe(Alice));
			Post(new ThreadFactory(notifyOwner: true), Alice, 6, Message("Hi"), Subscribe(Alice));

			Assert.Equal(6u, ThreadFactory.GetAccountThreadNotification(Alice).Single().FkOriginId);
		}

		[Fact]
		public void SetNotificationIfNoneExistKeepsTheFirstUnreadNotification()
		{
			// With oneUnread, a second post must not move Alice's unread notification off the
			// first event.
			ThreadFactory factory = new ThreadFactory(oneUnread: true);
			Post(factory, Alice, 5, Subscribe(Alice));
			MsgThreadEventEntity first = Post(factory, Bob, 5, Message("One"));
			Post(factory, Bob, 5, Message("Two"));

			Assert.Equal(first.Id, ThreadFactory.GetAllAccountThreadNotification(Alice, 10).Single().FkEvent);

			// A factory without the flag moves the account's one notification on to the newest
			// event, so Single still holds.
			MsgThreadEventEntity last = Post(new ThreadFactory(), Bob, 5, Message("Three"));
			Assert.Equal(last.Id, ThreadFactory.GetAllAccountThreadNotification(Alice, 10).Single().FkEvent);
		}

		[Fact]
		public void AnEndedSubscriptionIsNoLongerNotified()
		{
			ThreadFactory factory = new ThreadFactory();
			Post(factory, Alice, 5, Subscribe(Alice));
			// The Delete-state subscribe ends Alice's subscription before Bob posts.
			Post(factory, Alice, 5, Subscribe(Alice, MsgThreadEntityState.Delete));
			Post(factory, Bob, 5, Message("Hi"));

			Assert.Equal(0, ThreadFactory.GetNotificationCount(Alice));
		}

		[Fact]
		public void NotificationsAreMarkedRead()
		{
			ThreadFactory factory = new ThreadFactory();
			Post(factory, Alice, 5, Subscribe(Alice));
			Post(factory, Bob, 5, Message("One"));

			using (MessageThreadContext context = factory.Open(Alice, 5))
			{
				// The read mark is written in the context's transaction and counts only after
				// Commit.
				context.AddOrUpdateReadNotificationEventCurrentAccount();
				context.Commit();
			}

			Assert.Equal(0, ThreadFactory.GetNotificationCount(Alice));
			// The notification row stays but is no longer unread.
			Assert.False(ThreadFactory.GetAllAccountThreadNotification(Alice, 10).Single().Unread);

			MsgThreadEventEntity posted = Post(factory, Bob, 5, Message("Two"));

			using (MessageThreadContext context = factory.Open(Alice, 5))
			{
				// Marking notifications up to Bob's new post finds one to update and returns true.
				// The following call then finds nothing open and returns false.
				Assert.True(context.UpdatePreviousNotificationsToReadCurrentAccount(posted, DateTime.Now));
				Assert.False(context.UpdateAllOpenNotificationsToReadCurrentAccount(DateTime.Now));
				context.Commit();
			}

			Assert.Equal(0, ThreadFactory.GetNotificationCount(Alice));
		}

		[Fact]
		public void GetEventsReadsEachEventWithItsPosterAndEntities()
		{
			ThreadFactory factory = new ThreadFactory();
			MsgThreadEventEntity first = Post(factory, Alice, 5, new MsgThreadSubjectEntity() { Subject = "Hello" }, Message("Hi"), Subscribe(Alice));
			MsgThreadEventEntity second = Post(factory, Bob, 5, Message("Hi Alice"), Subscribe(Bob));

			using (MessageThreadContext context = factory.Open(Alice, 5))
			{
				Dictionary<MsgThreadEventEntity, List<iEntity>> events = context.GetEvents();

				// Events are expected in posting order, keyed by event.
				Assert.Equal(new[] { first.Id, second.Id }, events.Keys.Select(e => e.Id));
				// The first event's entities are its poster's account plus one of each registered
				// type that was posted with it.
				Assert.Equal(new[] { "AccountEntity", "MsgThreadMessageEntity", "MsgThreadSubjectEntity", "MsgThreadSubscribeEntity" },
					events.Values.First().Select(e => e.GetType().Name).Order());
				Assert.Equal("Bob", events.Values.Last().OfType<Cms.Entities.AccountEntity>().Single().Name);
				// The second event also carries the notification it created for Alice.
				Assert.Equal(Alice.Id, events.Values.Last().OfType<MsgThreadNotificationEntity>().Single().FkAccount);

				Assert.Equal(new[] { second.Id }, context.GetEvents(second).Keys.Select(e => e.Id));
				// The callback is expected to receive the three registered event types.
				Assert.Equal(new[] { second.Id }, context.GetEvents(second.Id, (query, types) => Assert.Equal(3, types.Count)).Keys.Select(e => e.Id));
			}

			// Dave is a User-origin account without a subscription. His post notifies both
			// subscribers, Alice and Bob.
			Post(factory, Account("Dave", Cms.Entities.eAccountOrigin.User), 5, Message("Hi both"));
			using (MessageThreadContext context = factory.Open(Alice, 5))
			{ Assert.Equal(new uint?[] { Alice.Id, Bob.Id }, context.GetEvents().Values.Last().OfType<MsgThreadNotificationEntity>().Select(n => n.FkAccount).Order()); }
		}

		[Fact]
		public void GetEventsOverAnOrderedListKeepsItsOrder()
		{
			ThreadFactory factory = new ThreadFactory();
			MsgThreadEventEntity first = Post(factory, Alice, 5, Message("One"));
			MsgThreadEventEntity second = Post(factory, Alice, 5, Message("Two"));
			MsgThreadEventEntity other = Post(factory, Alice, 6, Message("Three"));
			// other belongs to the thread of record 6, so it is not in the thread opened below.
			List<uint> order = new List<uint>() { other.Id, second.Id, first.Id };

			using (MessageThreadContext context = factory.Open(Alice, 5))
			{
				// Filtering by the list keeps the list's order and drops events of other threads.
				Assert.Equal(new[] { second.Id, first.Id }, context.GetEvents(order).Keys.Select(e => e.Id));
				// Given the ids of both threads, all three events come back in the list's order.
				Assert.Equal(order, context.GetEvents(new List<uint>() { first.FkThread!.Value, other.FkThread!.Value }, order, null).Keys.Select(e => e.Id));
			}
		}

		[Fact]
		public void TagsListTheThreadsOpenTagsSorted()
		{
			using (SqliteConnection connection = new SqliteConnection(EntityHelper.ConnectionString))
			{
				connection.Open();
				// The rows are inserted in one statement, and the test relies on them getting ids
				// 1, 2 and 3 in that order.
				new SqliteCommand("INSERT INTO tags (tag) VALUES ('urgent'), ('news'), ('old')", connection).ExecuteNonQuery();
			}

			ThreadFactory factory = new ThreadFactory();
			Post(factory, Alice, 5, Message("Hi"));

			using (MessageThreadContext context = factory.Open(Alice, 5))
			{
				Assert.Empty(context.Tags);

				foreach (uint tag in new uint[] { 1, 2, 3 })
				{ new MsgThreadTagEntity() { FkThread = context.msgThread.Id, FkTag = tag, DateStart = DateTime.Now, DateEnd = tag == 3 ? DateTime.Now : null }.Save(context); }

				// The open tags are listed sorted by name, and the saves made just above are seen
				// by this second read.
				Assert.Equal(new[] { "news", "urgent" }, context.Tags);
			}
		}

		[Fact]
		public void EntitiesAreSavedAndDeletedInTheThreadsTransaction()
		{
			ThreadFactory factory = new ThreadFactory();
			Post(factory, Alice, 5, Message("Hi"));

			using (MessageThreadContext context = factory.Open(Alice, 5))
			{
				// From here on, saves and deletes through the context share one transaction.
				context.SetTransaction();
				List<iEntity> tags = new List<iEntity>();

				foreach (uint tag in new uint[] { 1, 2, 3, 4 })
				{
					MsgThreadTagEntity entity = new MsgThreadTagEntity() { FkThread = context.msgThread.Id, FkTag = tag };
					entity.Save(context);
					tags.Add(entity);
				}

				List<uint?> deleted = new List<uint?>();
				// The two entities are deleted and the callback runs once for each, in order.
				Assert.True(tags.Take(2).Delete<MsgThreadTagEntity>(context, tag => deleted.Add(tag.FkTag)));
				Assert.True(Extensions.MessageThreadContextExtensions.Delete(tags.Skip(2).Take(1), context));
				Assert.True(Extensions.MessageThreadContextExtensions.Delete((EntityBase)tags[3], context));
				// tags[0] is already deleted, so a second delete reports false.
				Assert.False(tags[0].Delete(context));
				Assert.Equal(new uint?[] { 1, 2 }, deleted);

				Extensions.MessageThreadContextExtensions.Save(new MsgThreadTagEntity() { FkThread = context.msgThread.Id, FkTag = 5 }, context);
				// Inside the transaction only tag 5 remains, because the other four were deleted.
				Assert.Equal(1, context.entityHelper.Count<MsgThreadTagEntity>(MsgThreadTagFields.Id > 0));
				context.Rollback();
			}

			// Rollback also undid tag 5, so no tag rows are left.
			using (EntityHelper entityHelper = EntityHelper.Create())
			{ Assert.Equal(0, entityHelper.Count<MsgThreadTagEntity>(MsgThreadTagFields.Id > 0)); }
		}
	}
}
