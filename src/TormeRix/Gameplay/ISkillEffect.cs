namespace TormeRix.Gameplay
{
    /// <summary>
    /// A buff or debuff component (TormeRix.Gameplay.SkillEffect.*) added to a character by class
    /// name; Remove undoes it and destroys the component.
    /// </summary>
    public interface ISkillEffect
    {
        void Init(CharacterLogic owner, SkillEffectStat stats);

        void Remove();
    }
}
