/// <summary>
/// How a tool slot is unlocked: by the player's level, by videos or by reward-challenge wins.
/// </summary>
public enum GetType { LV, WATCHVIDEO, JLTZ }
