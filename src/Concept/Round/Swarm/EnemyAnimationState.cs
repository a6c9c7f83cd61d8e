namespace Brarorix.Concept.Round.Swarm
{
    /// <summary>
    /// The animation states of an enemy; the value is sent to the animator's "AnimationState".
    /// </summary>
    public enum EnemyAnimationState
    {
        Idle,
        Move,
        Hitted,
        Die,
        Attack
    }
}
