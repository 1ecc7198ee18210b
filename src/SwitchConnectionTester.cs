/*
 * Stores the callback and sets State; when not running on a Switch device, it reports
 * ConnectionAvailable at once and leaves State at TestingConnection.
 */
using UnityEngine;

public class SwitchConnectionTester : MonoBehaviour
{
	private System.Action<NetState> onTestCompleted;
    public NetState State;

    public enum NetState
    {
        TestingConnection,
        NetworkConnecting,
        ConnectionAvailable,
        ConnectionUnavailable,
    };

    bool connectionTestRunning = false;

    public void StartConnectionTest(System.Action<NetState> onComplete)
    {
        onTestCompleted = onComplete;
        State = NetState.TestingConnection;
        connectionTestRunning = true;
        if(connectionTestRunning && !PlatformDependent.NintendoSwitchOnDevice)
            onTestCompleted(NetState.ConnectionAvailable);
    }

    private void Update()
    {
    }
}
