/*
 * Holds the tunable driving values for one car as an asset. CopyTo writes all sixteen fields into
 * another config. ApplyUpgrades raises this instance's own values from the player's saved upgrade
 * levels, so each call adds on top of anything applied before.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New CarConfig", menuName = "REKT/New CarConfig", order = 1)]
public class CarConfig : ScriptableObject
{
    [Header("Controls")]
    [Range(49, 60)]
    public float FlipPower = 50;
    [Range(80, 100)]
    public float DriftAngle = 90;
    [Range(0.4f, 0.6f)]
    public float SteerRate = 0.5f;
    [Header("Engine")]
    [Range(40, 100)]
    public float MaxSpeed = 65;
    [Range(1, 3)]
    public float EnginePower = 2;
    [Range(0, 0.99f)]
    public float EngineInertia = 0.8f;
    [Range(0.025f, 0.4f)]
    public float BoostBurnRate = 0.2f;
    [Header("Springs")]
    [Range(0, 20)]
    public float SuspensionChamberAngle = 10;
    [Range(0, 1)]
    public float Dampening = 0.5f;
    [Range(0, 10)]
    public float Force = 5;
    [Range(0, 1)]
    public float Distance = 0.2f;
    [Range(0, 70)]
    public float HardContactForce = 50;
    [Header("Wheels")]
    [Range(0, 8)]
    public float FrontForwardFriction = 5;
    [Range(0, 8)]
    public float FrontSidewaysFriction = 4;
    [Range(0, 8)]
    public float RearForwardFriction = 6;
    [Range(0, 8)]
    public float RearSidewaysFriction = 3;

    public void CopyTo(CarConfig config)
    {
        config.FlipPower = FlipPower;
        config.DriftAngle = DriftAngle;
        config.SteerRate = SteerRate;
        config.MaxSpeed = MaxSpeed;
        config.EnginePower = EnginePower;
        config.EngineInertia = EngineInertia;
        config.BoostBurnRate = BoostBurnRate;
        config.SuspensionChamberAngle = SuspensionChamberAngle;
        config.Dampening = Dampening;
        config.Force = Force;
        config.Distance = Distance;
        config.HardContactForce = HardContactForce;
        config.FrontForwardFriction = FrontForwardFriction;
        config.FrontSidewaysFriction = FrontSidewaysFriction;
        config.RearForwardFriction = RearForwardFriction;
        config.RearSidewaysFriction = RearSidewaysFriction;
    }

    public void ApplyUpgrades(string id)
    {
        // A null upgrade list leaves the config unchanged.
        var upgradeData = PlayerData.GetCarUpgrades(id);
        
        if (upgradeData != null)
        {
            foreach (var data in upgradeData)
            {
                switch (data.Type)
                {
                    case CarUpgradeType.Speed:
                        // Each level adds 2, so level 3 raises the default 65 to 71.
                        MaxSpeed += 2f * data.Current;
                        break;
                    case CarUpgradeType.Flip:
                        // Each level adds 7.5: level 2 takes 50 to 65.
                        FlipPower += 7.5f * data.Current;
                        break;
                    case CarUpgradeType.Boost:
                        // Each level subtracts 0.05, so level 2 takes 0.2 to 0.1; the clamp keeps
                        // the result within the same 0.025 to 0.4 bounds as its Range.
                        BoostBurnRate -= 0.05f * data.Current;
                        BoostBurnRate = Mathf.Clamp(BoostBurnRate,0.025f, 0.4f);
                        break;
                    case CarUpgradeType.Grip:
                        // Both sideways frictions rise by 0.1 per level. Only boost is clamped,
                        // and Range binds only the inspector, so these upgrades are not capped.
                        RearSidewaysFriction += 0.1f * data.Current;
                        FrontSidewaysFriction += 0.1f * data.Current;
                        break;
                }
            }
        }
    }

}
