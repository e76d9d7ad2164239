using UnityEngine;

/// <summary>
/// Normal is a timed trick from StartTrick and EndTrick; Instant comes from ScoreSystem.InstantTrick.
/// </summary>
public enum TrickType
{
    Normal,
    Instant
}
