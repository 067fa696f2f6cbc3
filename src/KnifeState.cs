/// <summary>
/// A tool slot's state, stored as 0, 1 and 2.
/// </summary>
public enum KnifeState { LOCK, UNLOCK, USING }
