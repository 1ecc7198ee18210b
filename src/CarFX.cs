/*
 * Runs a car's visual effects: exhaust boost and backfire bursts, an exhaust flame, ground flow
 * particles, electric zaps and light trails tied to the stunt multiplier, a virus particle object
 * and headlights. Awake subscribes to the sibling StuntDetect's multiplier and combo events, so
 * the object needs a StuntDetect component. Boost systems and trails are handed in later through
 * setters, and the methods that use them return early while they are null. The flow and flame
 * methods take the current speed from the caller and map it onto emission rates.
 */
using DG.Tweening;
using UnityEngine;

public class CarFX : MonoBehaviour {
#pragma warning disable 0649

    [SerializeField] private GameObject virusParticles;
    [SerializeField] private ParticleSystem fire;
    [SerializeField] private ParticleSystem flow;
    [SerializeField] private ParticleSystem electric;
    [SerializeField] private Projector headlights;

#pragma warning restore 0649

    private ParticleSystem[] boostParticles;
    private TrailRenderer[] lightTrails;
    private StuntDetect stuntDetect;

    public bool ShowWheelImpactParticles = true;
    public bool CanBeOnFire = true;

    // Flame variables
    private float maxSpeedForFire = 20;
    private float maxFireAmount = 12;
    private float slowStartLifetime = 2;
    private float fastStartLifetime = 0.5f;
    private float gravityModifierSlow = -0.5f;
    private float gravityModifierFast = -0.05f;

    // Flow variables
    private float minSpeedForFlow = 20;
    private float maxSpeedForFlow = 70;
    private float maxFlowAmount = 25;

    private void Awake () {
        stuntDetect = GetComponent<StuntDetect> ();
        stuntDetect.OnMultiplierIncreased += OnMultiplierIncreased;
        stuntDetect.OnComboEnded += OnComboEnded;

        // Headlights start on only when the Night cheat is active.
        SetHeadlightsEnabled (Cheat.IsActive (CheatType.Night));

        virusParticles.SetActive (false);
    }
    
    public void SetVirusParticlesActive (bool active) {
        // Scale is reset to zero and any running scale tween is killed before the new one starts,
        // so each call pops the object in from nothing without two tweens fighting. This also runs
        // when deactivating.
        virusParticles.transform.localScale = Vector3.zero;
        virusParticles.SetActive (active);
        virusParticles.transform.DOKill ();
        virusParticles.transform.DOScale (1, .75f).SetEase (Ease.OutBack);
    }

    void OnComboEnded (int playerId, bool landedCombo) {
        if (!landedCombo) { // You failed the combo!  LOL NOOB YOU GOT FIRE ON YOUR ASS!!!
            FlameEngulfed ();
        }

        UpdateLightTrails ();
    }

    public void SetBoostParticles (ParticleSystem[] systems) {
        boostParticles = systems;
    }

    public void SetLightTrails (TrailRenderer[] trails) {
        lightTrails = trails;
    }

    public void UpdateLightTrails () {
        if (lightTrails == null) {
            return;
        }

        foreach (TrailRenderer trailRenderer in lightTrails) {
            if (trailRenderer != null) {
                // Trail length grows with the stunt multiplier; e.g. multiplier 10 gives 0.3 s.
                trailRenderer.time = stuntDetect.Multiplier * 0.03f;
            }
        }
    }

    // This is called when you hold forward on your car.  it's the "Boost" particles near the exhaust.
    public void PlayBoostParticles (bool play) {
        if (boostParticles == null) {
            return;
        }

        foreach (ParticleSystem system in boostParticles) {
            if (system == null) {
                continue;
            }

            // Each system changes only on a state change, so repeated calls don't restart
            // particles that are already playing.
            if (play && system.isStopped) {
                system.Play ();
            } else if (!play && system.isPlaying) {
                system.Stop ();
            }
        }
    }

    public void FlameEngulfed () {
        // Fire starts only if it isn't already playing, so an ongoing fire isn't restarted. Once
        // lit it is never stopped here; UpdateFlameParticles stops it.
        if (!CanBeOnFire) { return; }

        if (fire != null) {
            if (fire.isStopped) {
                fire.Play ();
            }
        }
    }

    public void BackFire () {
        if (boostParticles == null) {
            return;
        }

        foreach (ParticleSystem system in boostParticles) {
            if (system == null) {
                continue;
            }

            // Only idle systems take part, giving a one-shot burst of 1 to 8 particles
            // (Random.Range's int maximum is exclusive). Stopping right after Emit means no
            // continuous emission follows.
            if (system.isStopped) {
                system.Play ();
                int randomAmount = Random.Range (1, 9);
                system.Emit (randomAmount);
                system.Stop ();
            }
        }
    }

    // Catch every time you land a new combo (Tricks in a row).  makes the cool "zap" particles happen behind your car.
    public void OnMultiplierIncreased (int playerId, int increment, int currentMultiplier) {
        ElectricBurstParticles ();
        UpdateLightTrails ();
    }

    // Zap particles.
    private void ElectricBurstParticles () {
        // Six zaps per multiplier step, capped at 600 once the multiplier passes 100; e.g.
        // multiplier 40 gives 240.
        short zapAmount = (stuntDetect.Multiplier > 100) ? (short)600 : (short)(stuntDetect.Multiplier*6);

        // A single burst at time 0 with fixed count and one cycle replaces any earlier bursts on
        // the system.
        var burst = new ParticleSystem.Burst (0f, zapAmount, zapAmount, 1, 0f);
        electric.emission.SetBursts (new ParticleSystem.Burst[1] { burst });
        electric.Play ();
    }

    //make grass emit from wheels if they're touching the ground and the car is going fast enough
    public void UpdateFlowParticles (float speed, bool allWheelsGrounded) {
        if (allWheelsGrounded && speed > minSpeedForFlow) {
            var emission = flow.emission;
            // Maps speed 20 to 0 and speed 70 to 1, clamped; e.g. speed 45 gives 0.5 and so 12.5
            // particles per second.
            var use = Mathf.Clamp01 ((speed - minSpeedForFlow) / (maxSpeedForFlow - minSpeedForFlow));
            emission.rateOverTime = use * maxFlowAmount;
        } else {
            var emission = flow.emission;
            emission.rateOverTime = 0f;
        }
    }

    //make flame emit from exhaust if the car is going slow enough
    public void UpdateFlameParticles (float speed) {
        // use is 0 at standstill and 1 at speed 20 or more. The flame is only adjusted while it
        // plays and is never started here. Its rate falls from 12 to 0 as speed rises, gravity is
        // stronger-lifting below speed 2 (use < 0.1), and lifetime shrinks from 2 to 0.5. From
        // about speed 19.8 (useInverse ≤ 0.01) the fire is stopped, so driving fast puts it out.
        var use = Mathf.Clamp01 (speed / maxSpeedForFire);
        var useInverse = 1f - use;

        if (fire.isPlaying) {
            var fireEmission = fire.emission;
            fireEmission.rateOverTime = maxFireAmount * useInverse;

            var fireMain = fire.main;
            if (use < 0.1f) {
                fireMain.gravityModifier = gravityModifierSlow;
            } else {
                fireMain.gravityModifier = gravityModifierFast;
            }

            fireMain.startLifetime = Mathf.Lerp (slowStartLifetime, fastStartLifetime, use);
            if (useInverse <= 0.01f) {
                fire.Stop ();
            }
        }
    }

    public void SetHeadlightsEnabled (bool enable) {
        headlights.enabled = enable;
    }
}
