/*
 * Builds a menu showroom car. A new container object carrying MenuCar is placed at the falling
 * spawn, the default car prefab is instantiated under it and moved to the pose chosen by
 * SpawnPosition, then it is renamed and retagged so it can be told apart from game cars.
 * Positions.FindPositions must have run first, since every pose comes from its static transforms.
 */
using UnityEngine;
using System;


public class MenuCar : MonoBehaviour
{
    public enum SpawnPosition
    {
        Falling,
        Standing,
        FallingPushed
    }

    public VehicleParent VehicleParent { get; private set; }
    GameObject carContainer;
    VehicleDebug carVehicleDebug;

    Coroutine animationCoroutine;

    public static MenuCar InstantiateMenuCar(SpawnPosition spawnPosition)
    {
        // Instantiate Car
        MenuCar menuCar = new GameObject("Menu Car Container").AddComponent<MenuCar>();

        // The container always sits at the falling spawn; only the child car moves for Standing.
        menuCar.transform.position = Positions.CarMenuFallingSpawn.position;
        menuCar.transform.rotation = Positions.CarMenuFallingSpawn.rotation;

        VehicleParent vehiclePrefab = Resources.Load<VehicleParent>("Cars/DefaultCar");

        VehicleParent vehicleParent = UnityEngine.Object.Instantiate(vehiclePrefab, menuCar.transform);

        switch (spawnPosition)
        {
            case SpawnPosition.Falling:
                vehicleParent.transform.position = Positions.CarMenuFallingSpawn.position;
                vehicleParent.transform.rotation = Positions.CarMenuFallingSpawn.rotation;
                break;
            case SpawnPosition.Standing:
                vehicleParent.transform.position = Positions.CarMenuStandingSpawn.position;
                vehicleParent.transform.rotation = Positions.CarMenuStandingSpawn.rotation;
                break;
            case SpawnPosition.FallingPushed:
                vehicleParent.transform.position = Positions.CarMenuFallingSpawn.position;
                vehicleParent.transform.rotation = Positions.CarMenuFallingSpawn.rotation;
                vehicleParent.AddForceDown();
                break;
        }

        vehicleParent.name = "MenuCar";
        vehicleParent.tag = "MenuCar";
        // Only direct children tagged Car are retagged; deeper descendants keep their tags.
        foreach (Transform child in vehicleParent.transform)
        {
            if (child.CompareTag("Car"))
            {
                child.tag = vehicleParent.tag;
            }
        }

        menuCar.VehicleParent = vehicleParent;

        menuCar.carVehicleDebug = vehicleParent.VehicleDebug;
        // The debug reset pose is the falling spawn for every spawn mode, including Standing.
        menuCar.carVehicleDebug.SpawnPosition = Positions.CarMenuFallingSpawn.position;
        menuCar.carVehicleDebug.SpawnRotation = Positions.CarMenuFallingSpawn.rotation;

        return menuCar;
    }
}
