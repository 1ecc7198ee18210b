/*
 * Base for per-challenge add-ons stored as assets. Init stores the seed and instance index for
 * subclasses, the lifecycle virtuals do nothing by default, and OnFinished raises finished to any
 * listener.
 */
using UnityEngine;

public class BaseChallengeExtension : ScriptableObject {
  protected int challengeSeed;
  protected int instanceIndex;

  public event System.Action<BaseChallengeExtension> finished;

  public void Init(int challengeSeed, int instanceIndex) {
    this.challengeSeed = challengeSeed;
    this.instanceIndex = instanceIndex;
  }

  public virtual void ChallengeStart() {

  }

  public virtual void ChallengeStop() {

  }

  public virtual void Update() {

  }

  public virtual string GetOverrideName() {
    return null;
  }

  protected void OnFinished() {
    if (this.finished != null) {
      this.finished(this);
    }
  }
}
