/*
 * Gold enemy variant: its death reward uses a factor of 10, its attack timer is zeroed each frame,
 * and every hit it survives spawns an extra reward at factor 1.
 */
using RalraLia;
using TormeRix.Manager;

namespace TormeRix.Gameplay
{
    public class GoldEnemyLogic : EnemyLogic
    {
        public override void Init(CharacterInfo info, CharacterStat stat)
        {
            base.Init(info, stat);
            // Set after base.Init, overriding the default factor of 1.
            mGoldFactor = 10f;
        }

        protected override void CharacterUpdate(float dt)
        {
            mAttackTimer = 0f;
            base.CharacterUpdate(dt);
        }

        public override void ApplyDamage(Damage _damage)
        {
            base.ApplyDamage(_damage);
            // A lethal hit gets no per-hit reward.
            if (mCurrentHP <= 0)
            {
                return;
            }
            WavesManager.instance.SpawnEnemyReward(gameObject, mCharacterInfo.Boss, 1f);
        }
    }
}
