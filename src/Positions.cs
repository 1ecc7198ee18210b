/*
 * Looks up named scene objects and publishes their transforms through static fields, so spawning
 * and menu code can read positions without an instance. FindPositions must run after the scene
 * loads and before those reads; a name that matches no object makes GameObject.Find return null,
 * and the .transform access that follows throws.
 */
using UnityEngine;

public class Positions : Singleton<Positions>
{
    public static Transform CarMenuFallingSpawn;
    public static Transform CarMenuStandingSpawn;
    public static Transform CarGameSpawn;
    public static Transform CameraMenuCar;
    public static Transform CameraMenuWheels;
    public static Transform UnlockBoxSpawn;
    public static Transform MultiplayerSpawnCenter;
    public static Transform[] MultiplayerSpawn;

    [SerializeField]
    private string carMenuFallingName;
    [SerializeField]
    private string carMenuStandingName;
    [SerializeField]
    private string carGameName;
    [SerializeField]
    private string cameraMenuCar;
    [SerializeField]
    private string cameraMenuWheels;
    [SerializeField]
    private string unlockBoxName;
    [SerializeField]
    private string multiplayerName;

    public void FindPositions()
    {
        CarMenuFallingSpawn = GameObject.Find(carMenuFallingName).transform;
        CarMenuStandingSpawn = GameObject.Find(carMenuStandingName).transform;
        CarGameSpawn = GameObject.Find(carGameName).transform;
        UnlockBoxSpawn = GameObject.Find(unlockBoxName).transform;
        CameraMenuCar = GameObject.Find(cameraMenuCar).transform;
        CameraMenuWheels = GameObject.Find(cameraMenuWheels).transform;
        // Multiplayer spawns come from the first MultiplayerSpawnCenter found in the scene rather
        // than from a configured name.
        var multiplayerSpawnCenter = GameObject.FindObjectOfType<MultiplayerSpawnCenter>();
        MultiplayerSpawnCenter = multiplayerSpawnCenter.transform;
        MultiplayerSpawn = multiplayerSpawnCenter.MultiplayerSpawn;
    }
}
