/*
 * Keeps a win count for up to four players and deactivates the current mode when the state machine
 * deactivates.
 */
using UnityEngine;

public class MultiplayerGameplayStateMachine : BaseGameplayStateMachine
{
    public BaseMultiplayerGameMode CurrentGameMode;
    public int[] playerWins;

    public void ResetWins()
    {
        // Has four fixed slots, so AddWin with an index of 4 or more throws.
        playerWins = new int[4];
    }

    public void AddWin(int player)
    {
        playerWins[player]++;
    }

    public int[] GetWins()
    {
        return playerWins;
    }

    protected override void OnDeactivate()
    {
        CurrentGameMode.Deactivate();
        base.OnDeactivate();
    }
}
