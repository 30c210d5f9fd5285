namespace KitchenRivals.Simulation
{
    /// <summary>
    /// Members get implicit values 0 through 3 in declared order, so inserting or reordering shifts
    /// them.
    /// </summary>
    public enum PreparationState
    {
        Raw,
        Cut,
        Cooked,
        Burned
    }

    public enum StaffRole
    {
        Prep,
        Cook,
        Service,
        Cleaning
    }

    /// <summary>
    /// Queued is 0, so it is the default value.
    /// </summary>
    public enum StaffTaskStatus
    {
        Queued,
        Active,
        Completed,
        Blocked,
        Cancelled
    }
}
