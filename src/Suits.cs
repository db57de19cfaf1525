/// <summary>
/// Suit indices, as in ReSkinAnimation's dictionaries and the shop's scroll images; the last
/// one is the "Coming Soon..." entry.
/// </summary>
public enum Suits
{
    TomSuitIdx, PimpSuitIdx, FartmanSuitIdx, DiscoSuitIdx, AliceSuitIdx,
    MajorLazerSuitIdx, CaptainSuitIdx, FredSuitIdx, SupermanSuitIdx, IronSuitIdx,
    LeiaSuitIdx, AshSuitIdx, HulkSuitIdx, WinnieSuitIdx, YodaSuitIdx,
    PP8SuitIdx, BuzzSuitIdx, ThorSuitIdx, DonaldSuitIdx, NyanSuitIdx,
    EmptySuitIdx
}

/// <summary>
/// Saved value of each suit's key: a missing key reads 0, so suits start locked.
/// </summary>
public enum SuitValue
{
    LockedSuit = 0,
    UnlockedSuit = 1
}
