namespace BOConnection
{
    /// <summary>A user's role in an event (the numbers that the code compares roles with: 1, 2 and 3 see all, 4 sees its groups).</summary>
    public enum EventRoles
    {
        SuperAdmin = 1,
        PlannerAdmin = 2,
        Client = 3,
        Guest = 4
    }

    /// <summary>Guest groups of the group master (2: the bride's and groom's group, as EventEntryPoint fills it).</summary>
    public enum UserGroups
    {
        Couple = 2
    }
}
