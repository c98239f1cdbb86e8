/*
 * Holds per-mode tuning values for scoring, combo, time and ammo bonuses, ammo limit and shuriken
 * respawn, set on the component. Only the scroll XP reward and finale respawn bonus have defaults
 * in code.
 */
using UnityEngine;

public class GameModeSettings : MonoBehaviour
{
    public float countdownDuration;

    public float minScoreToClear;
    public float scoreRequiredPerScroll;
	public int xpRewardPerScroll = 50;
    public float comboBonusMultiplier;
    public int maxComboCount;
    public float maxTimeBetweenComboHits;
    public float accuracyBonusMultiplier;
    public float finaleShurikenRespawnBonus = -0.05f;

    public float maxDurationForTimeBonus;
    public float timeBonusMultiplier;
    public float unusedAmmoBonusMultiplier;

    public float targetHitValue;
	
    public int ammoLimit;
    public float baseShurikenRespawnDelay;
}
