/*
 * Declares a singleton type with no members of its own.
 */
using UnityEngine;

public class SwitchLeaderboardManager : Singleton<SwitchLeaderboardManager>
{
}
