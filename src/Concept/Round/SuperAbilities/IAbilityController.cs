namespace Brarorix.Concept.Round.SuperAbilities
{
    /// <summary>
    /// Told by an ability when it has ended.
    /// </summary>
    public interface IAbilityController
    {
        void OnEndAbility(BaseAbility ability);
    }
}
