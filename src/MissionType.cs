/*
 * Mission kinds whose progress is reported; tape pickups report TapeCount.
 */
using UnityEngine;

public enum MissionType
{
    NearMissCount,
    TightSqueezeCount,
    EdgeLordCount,
    SingleDrift,
    AirTimeCount,
    DriftTimeCount,
    TapeCount,
    RescueKitCount,
    BitTwoFer,
    OneEighty,
    ThreeFiddy
}
