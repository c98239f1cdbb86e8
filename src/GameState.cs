/*
 * Defines the saved game data: the game state with its stages, shurikens and user, and the
 * per-item records inside it. Loading goes through deserialize, which copies saved progress onto
 * existing objects whose configured fields, such as scenes, costs, prefabs and images, stay as
 * set. The user is instead rebuilt from the saved record. UserInfo also tracks experience and
 * levelling, and DataShuriken derives an accuracy percentage.
 */
using UnityEngine;
using System;
using GameStateModel;

/// <summary>
/// The clearable 'state' of the game. 
/// </summary>
[System.Serializable]
public class GameState {
	
	public GameState() {
		user = new UserInfo();
		this.muted = false;
	}
	
	public bool masterEdition;
    public bool muted;

    public Stage[] timeTrialStages;
    public Stage[] knockdownStages;
	public DataShuriken[] stars;
	public UserInfo user;
    public int playsSinceVideoView;
    public int intersitialVideosViewed;
    public int v4vcVideosViewed;

    public int currencyRewardedFromVideos;

    /// <summary>
    /// Counts an interstitial view and restarts the count of plays since the last video.
    /// ShowV4VCVideo does the same for the other video counter.
    /// </summary>
    public void ShowVideo()
    {
        intersitialVideosViewed++;
        playsSinceVideoView = 0;
    }

    public void ShowV4VCVideo()
    {
        v4vcVideosViewed++;
        playsSinceVideoView = 0;
    }

    public void RewardCurrency(int amount)
    {
        // The reward is added both to the running total from videos and to the user's coin
        // balance.
        currencyRewardedFromVideos += amount;
        user.coinCount += amount;
    }

    public void deserialize(GameStateModel.SerializableGameState state) {
        this.muted = state.muted;
        this.playsSinceVideoView = state.playsSinceVideoView;
        this.intersitialVideosViewed = state.intersitialVideosViewed;
        this.v4vcVideosViewed = state.v4vcVideosViewed;
        this.currencyRewardedFromVideos = state.currencyRewardedFromVideos;
        this.masterEdition = state.masterEdition;

        // Entries pair by index, and the loops run over this object's arrays, so their lengths
        // decide. Extra saved entries are ignored, and entries missing from the save keep their
        // current values.
        if (state.timeTrialStages != null) {
            for (int i = 0; i < this.timeTrialStages.Length; i++) {
                if (state.timeTrialStages.Length > i) {
                    this.timeTrialStages[i].deserialize(state.timeTrialStages[i]);
                }
            }
        }

        if (state.knockdownStages != null) {
            for (int i = 0; i < this.knockdownStages.Length; i++) {
                if (state.knockdownStages.Length > i) {
                    this.knockdownStages[i].deserialize(state.knockdownStages[i]);
                }
            }
        }

        if (state.stars != null) {
            for (int i = 0; i < this.stars.Length; i++) {
                if (state.stars.Length > i) {
                    this.stars[i].deserialize(state.stars[i]);
                }
            }
        }

        if (state.user != null) {
            // A new UserInfo replaces the current one. Its copy constructor does not read
            // totalScore, so that field starts at zero.
            this.user = new UserInfo(state.user);
        }
    }
}

[System.Serializable]
public class Stage {
    public GameType type;
	public string sceneName;
	public int highscore;
    public int highcombo;
	public int grade;
   
    public int cost;
    public int level;
    public bool unlocked;
    public int difficulty;
    public int playCount;
    public Texture2D sceneImage;

    /// <summary>
    /// Only progress fields are copied. Type, scene, cost, level, difficulty and image keep their
    /// configured values.
    /// </summary>
    public void deserialize(GameStateModel.SerializableStage stage) {
        this.highscore = stage.highscore;
        this.highcombo = stage.highcombo;
        this.grade = stage.grade;
        this.unlocked = stage.unlocked;
        this.playCount = stage.playCount;
    }
}

/// <summary>
/// Holds all non-static information about the current user, such as coins, name, level, experience (including highscores).
/// </summary>
[System.Serializable]
public class UserInfo {
	public string userName;
	public int level;
	public int experience;
	public int coinCount;

    public int highestCombo;	
	public long totalScore;

    public int currentStar;

    public bool hasRated = false;
    public int playsUntilRating = 10;
    public long totalPlays;
	
    public UserInfo() {
		userName = "DefaultUser";
		level	 = 1;
		coinCount = 0;
		experience = 0;
        highestCombo	= 0;

        currentStar = 0;
		hasRated = false;
		playsUntilRating = 10;
        totalPlays = 0;
	}
	
	public UserInfo(SerializableUserInfo sUser) {
		this.userName = sUser.userName;
		this.level = sUser.level;
		this.coinCount = sUser.coinCount;
		this.experience = sUser.experience;
	    this.highestCombo = sUser.highestCombo;
        this.currentStar = sUser.currentStar;
		this.playsUntilRating = sUser.playsUntilRating;
		this.totalPlays = sUser.totalPlays;
        this.hasRated = sUser.hasRated;
	}

    /// <summary>
    /// Retrieves the amount of experience required to attain the next level.  Currently levels * 1000.
    /// </summary>
    /// <returns>The required for next level.</returns>
    public int expRequiredForNextLevel() {
		return level * 1000;
	}
	
    /// <summary>
    /// Adds the experience to the user and determines if a level up has been earned.
    /// </summary>
    /// <returns><c>true</c>, if a level up was earned, <c>false</c> otherwise.</returns>
    /// <param name="exp">Exp.</param>
    public bool addExperience(int exp) {
		// At most one level is gained per call, and the leftover carries over. At level 1 with 900
		// experience, adding 300 gives 1200, so experience becomes 200 and level 2. Adding 3500 at
		// level 1 leaves 2500 at level 2, above the new 2000 threshold, until the next call.
		experience += exp;
        if (experience >= expRequiredForNextLevel()) {
            experience -= expRequiredForNextLevel();
            level++;
			return true;
		}
		return false;
	}	
}

/// <summary>
/// Holds information about a Shuriken.
/// </summary>
[System.Serializable]
public class DataShuriken {
    public string starName;
    public bool unlocked;
    public int level;
    public int cost;
    public int hits;
    public int throws;
    public int highestCombo;
    
	// How long until the shuriken respawns
	public float spawnDelay;
    public Shuriken starPrefab;
    public float speedModifier = 1f;

    /// <summary>
    /// Level, cost, spawn delay, prefab and speed modifier are not read from the save.
    /// </summary>
    public void deserialize(GameStateModel.SerializableDataShuriken data) {
        this.starName = data.starName;
        this.unlocked = data.unlocked;
        this.hits = data.hits;
        this.throws = data.throws;
        this.highestCombo = data.highestCombo;
    }

    public int accuracy() {
        if (throws == 0) return 0;
        // The percentage is rounded up, so 7 hits in 9 throws is 77.8 and is returned as 78. Zero
        // throws returns 0 rather than dividing.
        return Mathf.CeilToInt( (float) hits / throws * 100);
    }
}
