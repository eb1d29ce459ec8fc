using UnityEngine;

/// <summary>
/// Quick script to reset a TweenScale.
/// </summary>
public class ResetAnimation : MonoBehaviour
{
  public TweenScale tweenScale;

  /// <summary>
  /// Replays forward on each enable; Reset on disable rewinds it for the next show.
  /// </summary>
  void OnEnable()
  {
    tweenScale.Play(true);
  }

  void OnDisable()
  {
    tweenScale.Reset();
  }

  void Start()
  {
  }

  void Update()
  {
  }
}
