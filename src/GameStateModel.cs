/*
 * Declares the save file's protobuf-net contracts: a game state with flags and counters, two stage
 * lists, a star list and one user record. Each field is fixed by its ProtoMember number, and
 * NinjaSerializer writes and reads those same numbers by hand, so a number changed here must
 * change there too.
 */
using ProtoBuf;

// The save file's protobuf contracts, filled by GameStateManager.serialize* and read back by the
// deserialize methods of GameState, Stage, DataShuriken and UserInfo.
namespace GameStateModel
{
    /// <summary>
    /// TIMETRIAL and KNOCKDOWN are aliases holding the values 0 and 1, so either spelling writes
    /// the same number.
    /// </summary>
    [ProtoContract(EnumPassthru = true)]
    public enum GameType
    {
        TimeTrial = 0,
        Knockdown = 1,
        TIMETRIAL = TimeTrial,
        KNOCKDOWN = Knockdown
    }

    [ProtoContract]
    public class SerializableGameState
    {
        [ProtoMember(1)] public bool muted;
        [ProtoMember(2)] public bool masterEdition;
        [ProtoMember(3)] public int playsSinceVideoView;
        [ProtoMember(4)] public int intersitialVideosViewed;
        [ProtoMember(5)] public int v4vcVideosViewed;
        [ProtoMember(6)] public int currencyRewardedFromVideos;
        /// <summary>
        /// The array fields are repeated: each element is written as its own nested entry under the
        /// field number.
        /// </summary>
        [ProtoMember(7)] public SerializableStage[] timeTrialStages;
        [ProtoMember(8)] public SerializableStage[] knockdownStages;
        [ProtoMember(9)] public SerializableDataShuriken[] stars;
        [ProtoMember(10)] public SerializableUserInfo user;
    }

    [ProtoContract]
    public class SerializableStage
    {
        [ProtoMember(1)] public GameType type;
        [ProtoMember(2)] public string sceneName;
        [ProtoMember(3)] public int highscore;
        [ProtoMember(4)] public int highcombo;
        [ProtoMember(5)] public int grade;
        [ProtoMember(6)] public int cost;
        [ProtoMember(7)] public bool unlocked;
        [ProtoMember(8)] public int difficulty;
        [ProtoMember(9)] public int playCount;
    }

    [ProtoContract]
    public class SerializableDataShuriken
    {
        [ProtoMember(1)] public string starName;
        [ProtoMember(2)] public bool unlocked;
        [ProtoMember(3)] public int hits;
        [ProtoMember(4)] public int throws;
        [ProtoMember(5)] public int highestCombo;
    }

    [ProtoContract]
    public class SerializableUserInfo
    {
        [ProtoMember(1)] public string userName;
        [ProtoMember(2)] public int level;
        [ProtoMember(3)] public int coinCount;
        [ProtoMember(4)] public int experience;
        [ProtoMember(5)] public int highestCombo;
        [ProtoMember(6)] public int currentStar;
        /// <summary>
        /// totalPlays is the only 64-bit field and is written and read as a 64-bit varint.
        /// </summary>
        [ProtoMember(7)] public long totalPlays;
        [ProtoMember(8)] public int playsUntilRating;
        [ProtoMember(9)] public bool hasRated;
    }
}
