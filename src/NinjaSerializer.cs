/*
 * Implements a protobuf-net TypeModel by hand for the four save contracts. GetKeyImpl turns a type
 * into its index in knownTypes, and Serialize and Deserialize switch on that index to the write
 * and read helpers for each contract. Writers emit each field as a varint or a length-delimited
 * entry, with stages, stars and the user nested as sub-items through writeMessage. Readers loop
 * over field headers until the message ends, skip field numbers they do not know, and rebuild each
 * array by appending one element per entry.
 */
using System;
using ProtoBuf;
using ProtoBuf.Meta;
using GameStateModel;

/// <summary>
/// The precompiled protobuf-net model of the save file's four contracts. Field numbers and wire
/// types follow their [ProtoMember] tags, so its files read back with protobuf-net's own
/// RuntimeTypeModel and the other way round.
/// </summary>
public class NinjaSerializer : TypeModel
{
    /// <summary>
    /// An entry's position here is its key: 0 for the game state, 1 for a stage, 2 for a star and 3
    /// for the user; every switch below uses these numbers.
    /// </summary>
    private static readonly Type[] knownTypes = {
        typeof(SerializableGameState), typeof(SerializableStage),
        typeof(SerializableDataShuriken), typeof(SerializableUserInfo)
    };

    protected override int GetKeyImpl(Type key)
    {
        // A type not in the list gives -1, which matches no case in Serialize or Deserialize.
        return Array.IndexOf(knownTypes, key);
    }

    protected override void Serialize(int key, object value, ProtoWriter dest)
    {
        // A key outside 0 to 3 writes nothing.
        switch (key)
        {
            case 0: writeGameState((SerializableGameState)value, dest); break;
            case 1: writeStage((SerializableStage)value, dest); break;
            case 2: writeShuriken((SerializableDataShuriken)value, dest); break;
            case 3: writeUser((SerializableUserInfo)value, dest); break;
        }
    }

    protected override object Deserialize(int key, object value, ProtoReader source)
    {
        switch (key)
        {
            // When no existing object is passed, a new one is created; otherwise the fields read
            // are merged into the object given.
            case 0: return readGameState((SerializableGameState)value ?? new SerializableGameState(), source);
            case 1: return readStage((SerializableStage)value ?? new SerializableStage(), source);
            case 2: return readShuriken((SerializableDataShuriken)value ?? new SerializableDataShuriken(), source);
            case 3: return readUser((SerializableUserInfo)value ?? new SerializableUserInfo(), source);
            // An unknown key returns null.
            default: return null;
        }
    }

    private static void writeGameState(SerializableGameState state, ProtoWriter dest)
    {
        // Scalar fields are written every time, including zero and false, so they read back with
        // the same values.
        writeBool(1, state.muted, dest);
        writeBool(2, state.masterEdition, dest);
        writeInt(3, state.playsSinceVideoView, dest);
        writeInt(4, state.intersitialVideosViewed, dest);
        writeInt(5, state.v4vcVideosViewed, dest);
        writeInt(6, state.currencyRewardedFromVideos, dest);
        // A null array writes nothing, and so does an empty one; otherwise each element becomes
        // its own field 7 entry.
        if (state.timeTrialStages != null)
            foreach (SerializableStage stage in state.timeTrialStages) writeMessage(7, 1, stage, dest);
        if (state.knockdownStages != null)
            foreach (SerializableStage stage in state.knockdownStages) writeMessage(8, 1, stage, dest);
        if (state.stars != null)
            foreach (SerializableDataShuriken star in state.stars) writeMessage(9, 2, star, dest);
        if (state.user != null) writeMessage(10, 3, state.user, dest);
    }

    private static void writeStage(SerializableStage stage, ProtoWriter dest)
    {
        // The enum is written as its integer value, matching the EnumPassthru contract.
        writeInt(1, (int)stage.type, dest);
        writeString(2, stage.sceneName, dest);
        writeInt(3, stage.highscore, dest);
        writeInt(4, stage.highcombo, dest);
        writeInt(5, stage.grade, dest);
        writeInt(6, stage.cost, dest);
        writeBool(7, stage.unlocked, dest);
        writeInt(8, stage.difficulty, dest);
        writeInt(9, stage.playCount, dest);
    }

    private static void writeShuriken(SerializableDataShuriken star, ProtoWriter dest)
    {
        writeString(1, star.starName, dest);
        writeBool(2, star.unlocked, dest);
        writeInt(3, star.hits, dest);
        writeInt(4, star.throws, dest);
        writeInt(5, star.highestCombo, dest);
    }

    private static void writeUser(SerializableUserInfo user, ProtoWriter dest)
    {
        writeString(1, user.userName, dest);
        writeInt(2, user.level, dest);
        writeInt(3, user.coinCount, dest);
        writeInt(4, user.experience, dest);
        writeInt(5, user.highestCombo, dest);
        writeInt(6, user.currentStar, dest);
        // Field 7 is written as a 64-bit varint so the long is not narrowed.
        ProtoWriter.WriteFieldHeader(7, WireType.Variant, dest);
        ProtoWriter.WriteInt64(user.totalPlays, dest);
        writeInt(8, user.playsUntilRating, dest);
        writeBool(9, user.hasRated, dest);
    }

    private static void writeInt(int field, int value, ProtoWriter dest)
    {
        ProtoWriter.WriteFieldHeader(field, WireType.Variant, dest);
        ProtoWriter.WriteInt32(value, dest);
    }

    private static void writeBool(int field, bool value, ProtoWriter dest)
    {
        ProtoWriter.WriteFieldHeader(field, WireType.Variant, dest);
        ProtoWriter.WriteBoolean(value, dest);
    }

    private static void writeString(int field, string value, ProtoWriter dest)
    {
        // A null string is left out entirely, while an empty string is still written with length
        // 0.
        if (value == null) return;
        ProtoWriter.WriteFieldHeader(field, WireType.String, dest);
        ProtoWriter.WriteString(value, dest);
    }

    /// <summary>
    /// The key uses knownTypes' numbering, but only the nested contracts, 1 to 3, have cases here,
    /// because the game state is never nested.
    /// </summary>
    private static void writeMessage(int field, int key, object value, ProtoWriter dest)
    {
        ProtoWriter.WriteFieldHeader(field, WireType.String, dest);
        // StartSubItem and EndSubItem wrap the nested fields so that their length prefix is filled
        // in; each token must be ended in the same order it was started.
        SubItemToken token = ProtoWriter.StartSubItem(value, dest);
        switch (key)
        {
            case 1: writeStage((SerializableStage)value, dest); break;
            case 2: writeShuriken((SerializableDataShuriken)value, dest); break;
            case 3: writeUser((SerializableUserInfo)value, dest); break;
        }
        ProtoWriter.EndSubItem(token, dest);
    }

    private static SerializableGameState readGameState(SerializableGameState state, ProtoReader source)
    {
        int field;
        // ReadFieldHeader returns 0 at the end of the current message or sub-item, which ends the
        // loop.
        while ((field = source.ReadFieldHeader()) > 0)
        {
            switch (field)
            {
                case 1: state.muted = source.ReadBoolean(); break;
                case 2: state.masterEdition = source.ReadBoolean(); break;
                case 3: state.playsSinceVideoView = source.ReadInt32(); break;
                case 4: state.intersitialVideosViewed = source.ReadInt32(); break;
                case 5: state.v4vcVideosViewed = source.ReadInt32(); break;
                case 6: state.currencyRewardedFromVideos = source.ReadInt32(); break;
                // Each field 7 entry appends one new stage in the order it appears, so three
                // entries grow the array to 1, 2 and then 3 items; a state passed in with a stage
                // array already keeps that array's items ahead of the new ones.
                case 7: state.timeTrialStages = append(state.timeTrialStages, readStage(new SerializableStage(), source, true)); break;
                case 8: state.knockdownStages = append(state.knockdownStages, readStage(new SerializableStage(), source, true)); break;
                case 9: state.stars = append(state.stars, readShuriken(new SerializableDataShuriken(), source, true)); break;
                // A repeated field 10 merges into the user already read instead of replacing it.
                case 10: state.user = readUser(state.user ?? new SerializableUserInfo(), source, true); break;
                // Unknown field numbers are skipped, so a file carrying extra fields still loads.
                default: source.SkipField(); break;
            }
        }
        return state;
    }

    private static SerializableStage readStage(SerializableStage stage, ProtoReader source, bool nested = false)
    {
        // When nested is true, StartSubItem limits the loop to the sub-message's length; at top
        // level a default token is used and the read runs to the end of the outer message.
        SubItemToken token = nested ? ProtoReader.StartSubItem(source) : default(SubItemToken);
        int field;
        while ((field = source.ReadFieldHeader()) > 0)
        {
            switch (field)
            {
                // The integer is cast straight to GameType without checking it against the defined
                // values.
                case 1: stage.type = (GameType)source.ReadInt32(); break;
                case 2: stage.sceneName = source.ReadString(); break;
                case 3: stage.highscore = source.ReadInt32(); break;
                case 4: stage.highcombo = source.ReadInt32(); break;
                case 5: stage.grade = source.ReadInt32(); break;
                case 6: stage.cost = source.ReadInt32(); break;
                case 7: stage.unlocked = source.ReadBoolean(); break;
                case 8: stage.difficulty = source.ReadInt32(); break;
                case 9: stage.playCount = source.ReadInt32(); break;
                default: source.SkipField(); break;
            }
        }
        // EndSubItem is called only when StartSubItem was, and it uses the matching token.
        if (nested) ProtoReader.EndSubItem(token, source);
        return stage;
    }

    private static SerializableDataShuriken readShuriken(SerializableDataShuriken star, ProtoReader source, bool nested = false)
    {
        SubItemToken token = nested ? ProtoReader.StartSubItem(source) : default(SubItemToken);
        int field;
        while ((field = source.ReadFieldHeader()) > 0)
        {
            switch (field)
            {
                case 1: star.starName = source.ReadString(); break;
                case 2: star.unlocked = source.ReadBoolean(); break;
                case 3: star.hits = source.ReadInt32(); break;
                case 4: star.throws = source.ReadInt32(); break;
                case 5: star.highestCombo = source.ReadInt32(); break;
                default: source.SkipField(); break;
            }
        }
        if (nested) ProtoReader.EndSubItem(token, source);
        return star;
    }

    private static SerializableUserInfo readUser(SerializableUserInfo user, ProtoReader source, bool nested = false)
    {
        SubItemToken token = nested ? ProtoReader.StartSubItem(source) : default(SubItemToken);
        int field;
        while ((field = source.ReadFieldHeader()) > 0)
        {
            switch (field)
            {
                case 1: user.userName = source.ReadString(); break;
                case 2: user.level = source.ReadInt32(); break;
                case 3: user.coinCount = source.ReadInt32(); break;
                case 4: user.experience = source.ReadInt32(); break;
                case 5: user.highestCombo = source.ReadInt32(); break;
                case 6: user.currentStar = source.ReadInt32(); break;
                // ReadInt64 matches the 64-bit write of totalPlays.
                case 7: user.totalPlays = source.ReadInt64(); break;
                case 8: user.playsUntilRating = source.ReadInt32(); break;
                case 9: user.hasRated = source.ReadBoolean(); break;
                default: source.SkipField(); break;
            }
        }
        if (nested) ProtoReader.EndSubItem(token, source);
        return user;
    }

    private static T[] append<T>(T[] items, T item)
    {
        // A null array counts as empty: appending to null gives a single-item array, and appending
        // to [a, b] gives [a, b, item] in a new array.
        T[] longer = new T[items == null ? 1 : items.Length + 1];
        if (items != null) items.CopyTo(longer, 0);
        longer[longer.Length - 1] = item;
        return longer;
    }
}
