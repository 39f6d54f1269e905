using System.Collections;
using UnityEngine;

namespace TormeRix.Gameplay.SkillEffect
{
    /// <summary>
    /// Adds Damage/100 to the boss gold factor through a static event, so the bonus is not tied to
    /// the owner.
    /// </summary>
    public class GoldBossBuff : MonoBehaviour, ISkillEffect
    {
        public SkillEffectStat Stats
        {
            get { return mStats; }
        }

        private SkillEffectStat mStats;

        private CharacterLogic mOwner;

        public void Init(CharacterLogic owner, SkillEffectStat stats)
        {
            mOwner = owner;
            mStats = stats;
        }

        void Start()
        {
            // Every live instance adds its own share, and it stays until Remove or destroy when
            // Duration is not positive.
            CharacterLogic.OnBuffBossGoldEvent += BuffGold;
            if(mStats.Duration > 0)
                StartCoroutine(WaitToEndDuration());
        }

        IEnumerator WaitToEndDuration()
        {
            yield return new WaitForSeconds(mStats.Duration);
            Remove();
        }

        void BuffGold(ref float _gold)
        {
            _gold += mStats.Damage / 100f;
        }

        // A host destroyed before the duration ends never reaches Remove, so the handler comes
        // off the static event here as well.
        void OnDestroy()
        {
            CharacterLogic.OnBuffBossGoldEvent -= BuffGold;
        }

        public void Remove(){
            CharacterLogic.OnBuffBossGoldEvent -= BuffGold;
            Destroy(this);            
        }
    }
}
