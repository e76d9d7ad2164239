using UnityEngine;

/// <summary>
/// Instant appears to match scoreSystem.InstantTrick.
/// </summary>
public enum TrickType
{
    Normal,
    Instant
}
