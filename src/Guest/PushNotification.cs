/*
 * Plain classes shaping a push notification request: Root wraps a Message that carries a device
 * token, a Notification title and body, and a Data block of extra fields.
 */
namespace Guest
{
    /// <summary>
    /// Every Data property is a string, so numeric ids and dates must be turned into text before
    /// they are set.
    /// </summary>
    public class Data
    {
        public string EventId { get; set; }
        public string Module { get; set; }
        public string EventName { get; set; }
        public string RoleId { get; set; }
        public string UserId { get; set; }
        public string CurrencyCode { get; set; }
        public string Symbol { get; set; }
        public string ImageUrl { get; set; }
        public string EventDate { get; set; }
        public string OccId { get; set; }
        public string TaskId { get; set; }
        public string TaskDate { get; set; }
        public string RemidMe { get; set; }
        public string AssingTo { get; set; }
        public string AssingToId { get; set; }
    }
}

namespace Guest
{
    public class Notification
    {
        public string title { get; set; }
        public string body { get; set; }
    }
}

namespace Guest
{
    public class Message
    {
        public string token { get; set; }
        public Data data { get; set; }
        public Notification notification { get; set; }
    }
}

namespace Guest
{
    public class Root
    {
        public Message message { get; set; }
    }
}
