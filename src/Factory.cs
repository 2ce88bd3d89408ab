/*
 * Lazily creates one shared instance that holds a player factory and a track factory, and exposes
 * their creation methods as static delegates that build that instance on their first call.
 */
using UnityEngine;
using Factorys;

public class Factory
{
    // ----------------------------------- Singleton ------------------------------------
    private static Factory s_instance;

    // --------------------------------- Members ----------------------------------------
    PlayerFactory playerFactory;
    TrackFactory trackFactory;

    private Factory()
    {
        playerFactory = new PlayerFactory();
        trackFactory = new TrackFactory();
    }

    public static Factorys.PlayerFactory.CreateFunc Player = (dp, vp) =>
    {
        Initialize();
        return s_instance.playerFactory.GetPlayer(dp, vp);
    };

    public static Factorys.TrackFactory.CreateFunc Track = (tp) =>
    {
        Initialize();
        return s_instance.trackFactory.GetTrack(tp);
    };

    // ------------------------------- Methods ---------------------------------------
    private static void Initialize()
    {
        // Only the first call of either delegate constructs the instance; later calls reuse it.
        if (s_instance == null)
        {
            s_instance = new Factory();
        }
    }
}
