/*
 * Callback signature receiving an enemy and whether it is a boss.
 */
namespace TormeRix.Gameplay
{
    public delegate void EnemyDeadCallback(EnemyLogic enemy, bool isBoss);
}
