/*
 * Defines the names that tell apart game notifications, obstacle kinds and pickup kinds. None of
 * the enums sets explicit values, so each member's int value is its position in the list, starting
 * at zero.
 */
using UnityEngine;

/// <summary>
/// Fire is 0 and each later member counts up by one, so adding or removing a member anywhere but
/// the end changes the number of every member after it.
/// </summary>
public enum NotificationType
{
	Fire,
	StartReplay,
	HitSomething,
	AcceptChallenge,
	ShowingScoresAfterGameOver,
	ShowWhoWonChallenge,
	SelectLevelWithStageEffects,
	MenuTransition,
	GameStart,
	GamePause,
	GameResume,
	GameOver,
	TransitToGameOver,
	StartGameTimer,
	AddToScore,
	PickedUpSpermicidalWave,
	FireSpermicidalWave,
	PickedUpWeaponUpgrade,
	WeaponReset,
	UpdateWeaponUpgradeTimeLeft,
	UpdateWeaponUpgradeAmmoLeft,
	VirusSpawned,
	FireIndependently,
	TriedPlayingWithoutLivesLeft,
	ReceivedNewChallengeResults,
	ShowNextUnlockedAchievement,
	EnemyGoneThrough,
	SpermHitBySpermicidalWave,
	RocketHitEnemies,
	GiantCondomCaughtEnemies,
	EndReplay,
	SpawnCondom,
	PlayerMayHaveCheated,
	NOT_USED4,
	StartSpawningEnemies,
	ChangeScrollingSpeed,
	TimeLeftUpdate,
	UpdateScoreLabel,
	NOT_USED5,
	LoadingProgress,
	LoadingStartFadeOut,
	LoadingFadeOutUpdate,
	LoadingFadeOutComplete,
	ClonedAnEnemy,
	PlaybackFireSpermicidalWave,
	SkinDownloadProgress,
	SkinDownloadCompleted,
	SkinDownloadFailed,
	ApplySkin,
	ApplySkinBackgrounds,
	SelectLevelFromDisk,
	AddEnemyToLevelEditor,
	AddPickupToLevelEditor,
	ApplyAtlasBundle,
	SkinApplied,
	SelectNextLevel,
	ObjectiveMet,
	AddObstacleToLevelEditor,
	ChangeLevelSpeed,
	LevelEditorPause,
	TimeBonus,
	CondomDespawned,
	UpdateAmmoLeft,
	NOT_USED1,
	NOT_USED2,
	NOT_USED7,
	NOT_USED8,
	NOT_USED9,
	NOT_USED3,
	NOT_USED6,
	ShowGenericNotification,
	ApplyingSkinProgress,
	CelebrityDisappeared,
	Announcement,
	AchievementsPopupsFinished,
	SpermicidalWaveDespawned,
	GameOverWin,
}

/// <summary>
/// By declaration order, DestructableCondomObstacle is 0 and SmallIndestructableCondomObstacle is
/// 9.
/// </summary>
public enum ObstacleType
{
	DestructableCondomObstacle,
	IndestructableCondomObstacle,
	SlowDownCondomObstacle,
	SpeedUpCondomObstacle,
	SlowDownLevelDispenserObstacle,
	SpeedUpLevelDispenserObstacle,
	CheckpointDispenserObstacle,
	SingleDestructableCondomObstacle,
	SmallDestructableCondomObstacle,
	SmallIndestructableCondomObstacle,
}

/// <summary>
/// AnyWeapon comes after the six specific pickups, so DefaultWeapon is 0 and AnyWeapon is 6.
/// </summary>
public enum PickupType
{
	DefaultWeapon,
	Automatic,
	GiantCondom,
	Homing,
	Rocket,
	SpermicidalWave,
	AnyWeapon,
}
