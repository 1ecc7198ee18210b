/*
 * Holds a single unsigned CategoryID field and no behaviour.
 */
using UnityEngine;

public class SwitchLeaderboardGetData
{
    public uint CategoryID;
}
