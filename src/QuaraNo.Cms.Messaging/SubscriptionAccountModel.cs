/*
 * Flat model that combines account values and message-thread subscription values into one object.
 * Each property carries an attribute naming the source entity and field index it maps to. Id is
 * the only property marked with EntityProjector(true). Value-type properties are nullable, so a
 * value that was never set stays null rather than taking a default.
 */
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Messaging.Entities;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Messaging
{
  public class SubscriptionAccountModel
  {
    // Account Fields

    [EntityProjector(true)]
    [AccountField(AccountFieldIndex.UniqueId)]
    public uint? Id { get; set; }
    [AccountField(AccountFieldIndex.Name)]
    public string Name { get; set; }
    [AccountField(AccountFieldIndex.EMail)]
    public string Email { get; set; }
    [AccountField(AccountFieldIndex.Origin)]
    public eAccountOrigin? Origin { get; set; }
    [AccountField(AccountFieldIndex.IsActive)]
    public bool? IsActive { get; set; }
    [AccountField(AccountFieldIndex.LoginFailed)]
    public int? LoginFailed { get; set; }
    [AccountField(AccountFieldIndex.DateLastAttempt)]
    public DateTime? DateLastAttempt { get; set; }
    [AccountField(AccountFieldIndex.PasswordChange)]
    public bool? PasswordChange { get; set; }
    [AccountField(AccountFieldIndex.FkCulture)]
    public uint? FkCulture { get; set; }
    [AccountField(AccountFieldIndex.HasAvatar)]
    public bool? HasAvatar { get; set; }
    [AccountField(AccountFieldIndex.Switches)]
    public int? Switches { get; set; }

    // ThreadSubscriptions

    [MsgThreadSubscriptionField(MsgThreadSubscriptionFieldIndex.EndedOn)]
    public DateTime? EndedOn { get; set; }
    /// <summary>
    /// From here on, the attribute type indicates that the index refers to the thread subscription,
    /// not the account.
    /// </summary>
    [MsgThreadSubscriptionField(MsgThreadSubscriptionFieldIndex.Notifications)]
    public int?  Notifications { get; set; }
  }
}
