namespace Brarorix.Concept.Round.Pedestrians {
  /// <summary>
  /// What a pedestrian is doing; the states are picked at random, so they run from 0 with no
  /// gaps.
  /// </summary>
  public enum PedestrianState {
    Move,
    Idle,
    Run
  }
}
