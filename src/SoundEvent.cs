using UnityEngine;

/// <summary>
/// Values are implicit ordinals; anything storing a cue by number shifts if a member is inserted or
/// removed, which is why later additions sit at the end.
/// </summary>
public enum SoundEvent
{
	congratulations,
    gameover,
	gameMusic,
	highScoreMusic,
	menuMusic,
	button,
	catchSperm1,
	catchChlamydia,
	catchGonorrhea,
	catchHerpes,
	catchHIV,
	coming,
	shoot,
	spermout,
	splitting,
	torpedo,
	torpedodestroy,
	spermicidalWaveFire,
	lifeIncrement, //When player gets a new life
	pickup, //for picking up a weapon upgrade/spermicidal wave
	catchVirus5,
	catchVirus6,
	giantCondom,
	countDownTick,
	bubbleButton,
	scoreSummary, //Will be played when showing health for level
	/// <summary>
	/// Each celebrity's clips are consecutive, so a range can be picked by offset from the first
	/// clip; a clip added in the middle moves the rest.
	/// </summary>
	celebSperm_blondal_clip1,
	celebSperm_blondal_clip2,
	celebSperm_blondal_clip3,
	celebSperm_blondal_clip4,
	celebSperm_blondal_clip5, 
	celebSperm_blondal_clip6,
	celebSperm_blondal_clip7,
	celebSperm_blondal_clip8, 
	celebSperm_blondal_clip9,
	celebSperm_blondal_clip10,
	celebSperm_blondal_clip11, 
	celebSperm_blondal_clip12, 
	celebSperm_blondal_clip13, 
	celebSperm_blondal_clip14, 
	celebSperm_blondal_clip15,
	celebSperm_blondal_clip16, 
	celebSperm_blondal_clip17, 
	celebSperm_blondal_clip18, 
	celebSperm_blondal_clip19,
	celebSperm_blondal_clip20,
	celebSperm_elsa_clip1a,
	celebSperm_elsa_clip2,
	celebSperm_elsa_clip3,
	celebSperm_elsa_clip4,
	/// <summary>
	/// Declared after clip4, so clip1b is not next to clip1a by ordinal.
	/// </summary>
	celebSperm_elsa_clip1b,
	celebSperm_fjalar_clip1, 
	celebSperm_fjalar_clip2,
	celebSperm_fjalar_clip3,
	celebSperm_fjalar_clip4,
	celebSperm_fjalar_clip5,
	celebSperm_fjalar_clip6,
	celebSperm_fjalar_clip7,
	celebSperm_helga_clip1,
	celebSperm_helga_clip2,
	celebSperm_helga_clip3,
	celebSperm_helga_clip4,
	celebSperm_helga_clip5,
	celebSperm_helga_clip6,
	celebSperm_helga_clip7,
	celebSperm_helga_clip8,
	celebSperm_helga_clip9,
	celebSperm_helga_clip10,
	celebSperm_oskar_clip1,
	celebSperm_oskar_clip2,
	celebSperm_oskar_clip3,
	celebSperm_oskar_clip4,
	celebSperm_oskar_clip5,
	celebSperm_oskar_clip6,
	celebSperm_sveppi_clip1,
	celebSperm_sveppi_clip2,
	celebSperm_sveppi_clip3,
	celebSperm_sveppi_clip4,
	celebSperm_sveppi_clip5,
	celebSperm_sveppi_clip6,
	celebSperm_sveppi_clip7,
	celebSperm_sveppi_clip8,
	celebSperm_sveppi_clip9,
	celebSperm_sveppi_clip10,
	destructibleObstacleHit1,
	reachedTargetStar1,
    speedUp,
    speedDown,
    celebrityTrumpets,
	scoreSummary_targetMet, //For clearing level
	scoreSummary_targetNotMet, //For failing level
	scoreSummary_star1, //Play when showing score with one star
	scoreSummary_levelPassed, //For clearing level
	scoreSummary_levelFailed, //For failing level
	emptyDispenser, // plays when empty dispenser
	catchSperm2,
	catchSperm3,
	catchSperm4,
	catchSperm5,
	catchSperm6,
	destructibleObstacleHit2, //only for obstacle
	indestructibleObstacleHit, // only for obstacle
	reachedTargetStar2,
	reachedTargetStar3,
	scoreSummary_star2, //Play when showing score with 2 stars
	scoreSummary_star3, //Play when showing score with 3 stars
	scoreSummary_pointCounter, //Score summary counter for generic jobs (not status bars)
	scoreSummary_captureMet, //For clearing level
	scoreSummary_captureNotMet, //For failing level
	scoreSummary_surviveMet, //For clearing level
	scoreSummary_surviveNotMet, //For failing level
	destructibleObstacleHit3,
    catchHPV,
    catchSyphilis,
}
