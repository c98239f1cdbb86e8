/*
 * Saves and loads SerializableGameState as protobuf data through NinjaSerializer, a ProtoBuf
 * TypeModel. Each call builds a new model. Any exception is logged as a warning and becomes false
 * from Save or null from Load, which loadData treats as no save.
 */
using UnityEngine;
using System.IO;

public class SerializeGP {

	public static bool Save(GameStateModel.SerializableGameState gameState, string filename)
    {
        ProtoBuf.Meta.TypeModel runtime = new NinjaSerializer();
        FileStream outstream = null;
        try
        {
            // FileMode.Create replaces any existing save file.
            using (outstream = new FileStream(filename, FileMode.Create))
            {
                runtime.Serialize(outstream, gameState);
            }
            return true;
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("Exception while saving file " + filename + " - " + e.Message);
            return false;
        }
        finally
        {
            if (outstream != null)
            {
                outstream.Close();
            }
        }
        
    }
    
    public static GameStateModel.SerializableGameState Load(string filename)
    {
        ProtoBuf.Meta.TypeModel runtime = new NinjaSerializer();
        FileStream outstream = null;
        try
        {
            GameStateModel.SerializableGameState gameState = new GameStateModel.SerializableGameState();
            // FileMode.Open throws when no save exists yet; the catch turns that into a null
            // result.
            using (outstream = new FileStream(filename, FileMode.Open))
            {
                // Fills the instance created above in place.
                runtime.Deserialize(outstream, gameState, typeof(GameStateModel.SerializableGameState));
            }
            return gameState;
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("Exception while loading file " + filename + " - " + e.Message);
            return null;
        }
        finally
        {
            if (outstream != null)
            {
                outstream.Close();
            }
        }
    }
}
