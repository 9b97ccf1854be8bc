/// <summary>
/// An id for every achievement that it can give.
/// </summary>
public enum AchievementType
{
	/// <summary>
	/// Weapon upgrade achievements: one for owning every upgrade, then one count-based entry for
	/// each upgrade kind.
	/// </summary>
	GotAllWeaponUpgrades,
	GotXAutomaticWeaponUpgrades,
	GotXHomingWeaponUpgrades,
	GotXRocketWeaponUpgrades,
	GotXGiantWeaponUpgrades,
	/// <summary>
	/// Single-play achievements for timed mode and full captures, then three endless-mode survival
	/// tiers.
	/// </summary>
	FinishedTimedModeWithoutCapturingASingleSperm,
	CapturedAllSpecialSpermsInASinglePlay,
	CapturedAllSpermsAndEnemiesInASinglePlay,
	SurvivedEndlessForCoupleOfMinutes,
	SurvivedEndlessForSomeMinutes,
	SurvivedEndlessForSeveralMinutes,
	/// <summary>
	/// Running totals kept per virus kind, one entry for each.
	/// </summary>
	CapturedATotalOfXGonorrhea,
	CapturedATotalOfXSyphilis,
	CapturedATotalOfXHPV,
	CapturedATotalOfXHIV,
	CapturedATotalOfXChlamydia,
	CapturedATotalOfXHerpes,
	/// <summary>
	/// Spermicidal wave achievements come in two three-tier groups: times used, then sperms
	/// destroyed.
	/// </summary>
	UsedSpermicidalWaveForCoupleOfTimes,
	UsedSpermicidalWaveForSomeTimes,
	UsedSpermicidalWaveForSeveralTimes,
	DestroyedCoupleOfSpermsWithSpermicidalWave,
	DestroyedSomeSpermsWithSpermicidalWave,
	DestroyedSeveralSpermsWithSpermicidalWave,
	DestroyedXEnemiesWithRocketProjectile,
	CaughtXEnemiesWithGiantProjectile,
}
