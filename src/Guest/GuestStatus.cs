namespace Guest
{
    /// <summary>A guest's answer for an occasion (0 waiting, 1 attending, 2 not attending, 3 maybe, 5 not invited).</summary>
    public enum GuestStatus
    {
        Not_willing_to_share_an_opinion = 0,
        Participating = 1,
        Not_sure = 2,
        Maybe_all = 3,
        Not_invited = 5
    }
}
