/*
 * Names each upgrade kind, used as the key for player upgrade levels and parent checks; the values
 * are numbered from 0 in listing order, so inserting a member renumbers those after it.
 */
namespace Game.Upgrades.Model
{
    public enum UpgradeType
    {
        Health,
        AttackDamage,
        WalkingSpeed,
        Defense,
        EnemyKnockback,
        CriticalChance,
        ExperienceMultiplier,
        AttackSpeed,
        AttackRadius,
        BackProjectile,
        SideProjectiles,
        DiagonalProjectiles,
        ExtraProjectiles,
        ExtraInvincibility,
        CriticalDamage,
        RegenerateHealth,
        FullHealthAttack,
        EnemyStun,
        ProjectileReach,
        ReflectDamage,
        AttackHealing
    }
}
