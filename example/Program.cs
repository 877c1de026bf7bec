// The CMS's part, and no more: a database, accounts and tags, a factory for threads on account records, and one conversation.
// Run with: dotnet run --project example [message text]
using Microsoft.Data.Sqlite;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Messaging;
using QuaraNo.Cms.Messaging.Entities;
using QuaraNo.Orm;

string path = Path.Combine(AppContext.BaseDirectory, "example.db");
// File.Delete does not throw when the file is missing, so every run starts from an empty database.
File.Delete(path);
EntityHelper.ConnectionString = $"Data Source={path};Pooling=False";

using (SqliteConnection connection = new SqliteConnection(EntityHelper.ConnectionString))
{
	connection.Open();
	// Both schema scripts and the two tag rows run as one batch on this single connection, which
	// is disposed before any entity is saved.
	string sql = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "messaging.sql")) + File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "cms.sql"));
	new SqliteCommand(sql + "INSERT INTO tags (tag) VALUES ('support'), ('billing');", connection).ExecuteNonQuery();
}

AccountEntity alice = new AccountEntity() { Name = "Alice", Email = "alice@example.org", Origin = eAccountOrigin.User };
AccountEntity bob = new AccountEntity() { Name = "Bob", Email = "bob@example.org", Origin = eAccountOrigin.User };
using (EntityHelper entityHelper = EntityHelper.Create())
{
	// Saving gives each account the Id used below as the thread's record and subscriber key, so
	// this must happen before any thread is opened.
	alice.Save(entityHelper);
	bob.Save(entityHelper);
}

// A static registration, so it is in place before the factory opens threads by the
// AccountFields.Id origin.
ExampleFactory.RegisterOrigin(AccountFields.Id, "Account");
ExampleFactory factory = new ExampleFactory();
// Command-line arguments are joined with spaces into one message; with none, the default text is
// used.
string text = args.Length > 0 ? string.Join(" ", args) : "Hello Bob, can you help me?";

// Alice opens the thread on her own account record, so alice.Id is both the actor's key and the
// record.
using (MessageThreadContext context = factory.Open(alice, alice.Id))
{
	context.AddEvent(new List<ThreadEventEntity>()
	{
		new MsgThreadSubjectEntity() { Subject = "A question" },
		new MsgThreadMessageEntity() { Msg = text, MsgFormat = MsgThreadMessageFormat.Text },
		new MsgThreadSubscribeEntity() { FkAccount = alice.Id, State = MsgThreadEntityState.New }
	});
	context.Commit();
}

// Bob passes alice.Id as the record, so he reaches the same thread as Alice, not one on his own
// account.
using (MessageThreadContext context = factory.Open(bob, alice.Id))
{
	context.AddEvent(new List<ThreadEventEntity>()
	{
		new MsgThreadSubscribeEntity() { FkAccount = bob.Id, State = MsgThreadEntityState.New },
		new MsgThreadMessageEntity() { Msg = "Sure, what is it?", MsgFormat = MsgThreadMessageFormat.Text }
	});
	context.Commit();
}

foreach (AccountEntity account in new[] { alice, bob })
{
	// Counts are read after both conversations are committed, so they reflect Alice's and Bob's
	// events together.
	Console.WriteLine($"{account.Name}: {ExampleFactory.GetNotificationCount(account)} notification(s)");

	foreach (MessageThreadInfoModel info in ExampleFactory.GetAccountThreadNotification(account))
	{ Console.WriteLine($"  thread {info.FkThread} on {info.Origin} {info.FkOriginId}, event {info.FkEvent}, unread: {info.Unread}"); }
}

using (MessageThreadContext context = factory.Open(alice, alice.Id))
{
	// Records the read for Alice, the context's account; the count below is taken after the
	// commit.
	context.AddOrUpdateReadNotificationEventCurrentAccount();
	context.Commit();
	Console.WriteLine($"Alice read the thread: {ExampleFactory.GetNotificationCount(alice)} notification(s)");

	// Tags are saved one by one through the context, 2 before 1, then read back through
	// context.Tags.
	foreach (uint tag in new uint[] { 2, 1 })
	{ new MsgThreadTagEntity() { FkThread = context.msgThread.Id, FkTag = tag, DateStart = DateTime.Now }.Save(context); }
	Console.WriteLine($"Tags: {string.Join(", ", context.Tags)}");

	foreach (var (threadEvent, entities) in context.GetEvents())
	{
		// Single() throws unless each event carries exactly one AccountEntity.
		Console.WriteLine($"Event {threadEvent.Id} by {entities.OfType<AccountEntity>().Single().Name}:");

		foreach (var entity in entities.Where(entity => entity is not AccountEntity))
		{
			Console.WriteLine(entity switch
			{
				MsgThreadSubjectEntity subject => $"  subject: {subject.Subject}",
				MsgThreadMessageEntity message => $"  message: {message.Msg}",
				MsgThreadSubscribeEntity subscribe => $"  subscribe: account {subscribe.FkAccount}, {subscribe.State}",
				MsgThreadNotificationEntity notification => $"  notification: account {notification.FkAccount}, read on {notification.ReadOn}",
				_ => $"  {entity.GetType().Name}"
			});
		}
	}

	Console.WriteLine($"Subscribers: {string.Join(", ", context.CurrentSubscribers().Select(s => s.Name))}");
	// Unsubscribe is called outside this context, and the same context lists subscribers before
	// and after it.
	Console.WriteLine($"Bob unsubscribes: {ExampleFactory.Unsubscribe(bob, context.msgThread.Id)}");
	Console.WriteLine($"Subscribers: {string.Join(", ", context.CurrentSubscribers().Select(s => s.Name))}");
}

/// <summary>
/// Threads on account records: messages and subjects notify the subscribers, a subscribe entity opens or ends a subscription.
/// </summary>
class ExampleFactory : MessageThreadFactoryBase<MessageThreadContext>
{
	public ExampleFactory()
	{
		// Messages and subjects are registered with true and no callback; only the subscribe
		// entity gets a callback.
		Register<MsgThreadMessageEntity>(MsgThreadMessageFields.FkThreadEvent, true);
		Register<MsgThreadSubjectEntity>(MsgThreadSubjectFields.FkThreadEvent, true);
		// On each saved subscribe entity the callback casts it and lets the context update the
		// subscription for that event.
		Register<MsgThreadSubscribeEntity>(new MessageThreadEntityRegistration(MsgThreadSubscribeFields.FkThreadEvent, false,
			(context, threadEvent, entity) => context.UpdateSubscriptionOnEvent((MsgThreadSubscribeEntity)entity, threadEvent)));
	}

	/// <summary>
	/// The null-forgiving operator assumes GetThreadByOrigin always returns a context here.
	/// </summary>
	public MessageThreadContext Open(AccountEntity account, uint record) => GetThreadByOrigin(AccountFields.Id, account, record)!;
}
