namespace Brarorix.Concept.Round.Player
{
    /// <summary>
    /// Sets inverse kinematics when an animator calls for it through an IKReceiver.
    /// </summary>
    public interface IIKReactable
    {
        void OnAnimatorIK(int layerIndex);
    }
}
