/*
 * Builds the ambiance configuration for each floor: a background loop name, a music track name and
 * a set of random event-sound parameters for each MeteoTimeLine.MeteoState. InitParams appends one
 * FloorAmbParams per floor to the caller's list in a fixed order, so an entry's position in the
 * list is set by the order of the AddFloor calls. The nested SfxParams holds two pools of event
 * sounds with delay and volume ranges: one for outdoors, and one (the Ins fields) that
 * SoundEventTrack uses when inside a level. Within a floor, one SfxParams instance is usually
 * shared by reference across several weather states.
 */
using System.Collections.Generic;

public class FloorAmbParams
{
    /// <summary>
    /// Ranges for one kind of random event sound. SoundEventTrack picks a name uniformly from the
    /// list and draws a delay and a volume between the matching Min and Max values; with these
    /// defaults the delay is 2 to 5 seconds.
    /// </summary>
    public class SfxParams
    {
        /// <summary>
        /// Sound names used when not inside a level. SoundEventTrack prefixes them with
        /// Sounds/Event/ and schedules nothing when the chosen list is empty.
        /// </summary>
        public List<string> m_LSfx = new List<string>();

        /// <summary>
        /// Seconds waited before each event sound plays, drawn uniformly between Min and Max.
        /// </summary>
        public float m_MinSfxDelay = 2.0f;
        public float m_MaxSfxDelay = 5.0f;

        /// <summary>
        /// Volume passed to PlayClip2D, drawn between these two bounds; the defaults give 0.5 to
        /// 1.0.
        /// </summary>
        public float m_MinSfxVolume = 0.5f;
        public float m_MaxSfxVolume = 1.0f;


        /// <summary>
        /// Pool used while inside a level. It is empty by default, so an SfxParams that leaves it
        /// empty gives no event sounds indoors; this is the case for every non-rain set built
        /// below.
        /// </summary>
        public List<string> m_LSfxIns = new List<string>();
        /// <summary>
        /// Indoor delay and volume ranges. No floor below overrides them, so every rain set plays
        /// its drop sounds after 0.5 to 3 seconds at 0.8 to 1.0 volume.
        /// </summary>
        public float m_MinSfxDelayIns = 0.5f;
        public float m_MaxSfxDelayIns = 3.0f;

        public float m_MinSfxVolumeIns = 0.8f;
        public float m_MaxSfxVolumeIns = 1.0f;
    }
        
    /// <summary>
    /// Music track name per weather state. The rain entry is string.Empty on floors 0 to 5, and
    /// AddFloor6 adds no entries at all, so a lookup on that floor finds no key.
    /// </summary>
    public Dictionary<MeteoTimeLine.MeteoState, string> m_DMeteoMusic = new Dictionary<MeteoTimeLine.MeteoState, string>();
    /// <summary>
    /// Background loop name per state. A name equal to atmo_rain gets SoundBgTrack's fixed rain
    /// volume instead of the manager's volume.
    /// </summary>
    public Dictionary<MeteoTimeLine.MeteoState, string> m_DMeteoSoundBg = new Dictionary<MeteoTimeLine.MeteoState, string>();
    /// <summary>
    /// Event-sound parameters per state. The values are references, so editing the SfxParams found
    /// under one key also changes every other key that shares it.
    /// </summary>
    public Dictionary<MeteoTimeLine.MeteoState, SfxParams> m_DMeteoSfxList = new Dictionary<MeteoTimeLine.MeteoState, SfxParams>();
    /// <summary>
    /// Background volume for the floor. It stays at 1.0 unless overwritten, and only AddFloor6
    /// changes it.
    /// </summary>
    public float m_SoundBgVolume = 1.0f;

	public FloorAmbParams() { }

    /// <summary>
    /// Appends eight entries to _LFloorParams, which must be non-null. The list is not cleared
    /// first, so calling this twice yields sixteen entries. On an empty list, floor 0 lands at
    /// index 0 and AddFloor6bis at index 7.
    /// </summary>
    public static void InitParams(ref List<FloorAmbParams> _LFloorParams)
    {
        AddFloor0(ref _LFloorParams);
        AddFloor1(ref _LFloorParams);
        AddFloor2(ref _LFloorParams);
        AddFloor3(ref _LFloorParams);
        AddFloor4(ref _LFloorParams);
        AddFloor5(ref _LFloorParams);
        AddFloor6(ref _LFloorParams);
        AddFloor6bis(ref _LFloorParams);
    }
        
    /// <summary>
    /// Floor 0. Dictionary.Add throws on a repeated key, so each state appears once per dictionary;
    /// adding a state twice here would throw during InitParams and stop the remaining floors from
    /// being added.
    /// </summary>
    static void AddFloor0(ref List<FloorAmbParams> _LFloorParams)
    {
        FloorAmbParams Params = new FloorAmbParams();
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Morning, "atmo_RDC");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Midday, "atmo_RDC");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Rain, "atmo_rain");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Evening, "atmo_RDC");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Night, "atmo_RDC");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Morning, "Transience-m");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Midday, "Transience-m");
        // Rain uses string.Empty instead of a track name, the same pattern used on floors 1 to 5.
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Rain, string.Empty);
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Evening, "Transience-m");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Night, "Transience-m");

        // Shared by Morning, Midday, Evening and Night. Each wait is drawn between 5 and 10
        // seconds, 7.5 on average.
        SfxParams Sfx1 = new SfxParams();
        Sfx1.m_LSfx.Add("RND_rdc_00");
        Sfx1.m_LSfx.Add("RND_rdc_01");
        Sfx1.m_LSfx.Add("RND_rdc_02");
        Sfx1.m_MinSfxDelay = 5.0f;
        Sfx1.m_MaxSfxDelay = 10.0f;
        Sfx1.m_MinSfxVolume = 0.2f;
        Sfx1.m_MaxSfxVolume = 0.5f;
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Morning, Sfx1);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Midday, Sfx1);

        // Rain set: two thunder names outdoors and three drop names indoors, so on this floor only
        // the rain state offers event sounds inside a level.
        SfxParams Sfx2 = new SfxParams();
        Sfx2.m_LSfx.Add("RND_thunder_00");
        Sfx2.m_LSfx.Add("RND_thunder_01");
        Sfx2.m_MinSfxDelay = 7.0f;
        Sfx2.m_MaxSfxDelay = 12.0f;
        Sfx2.m_MinSfxVolume = 0.2f;
        Sfx2.m_MaxSfxVolume = 0.4f;
        Sfx2.m_LSfxIns.Add("RND_drop_00");
        Sfx2.m_LSfxIns.Add("RND_drop_01");
        Sfx2.m_LSfxIns.Add("RND_drop_02");
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Rain, Sfx2);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Evening, Sfx1);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Night, Sfx1);
        // Appended last, so a half-built entry never reaches the list if any Add above throws.
        _LFloorParams.Add(Params);


    }

    /// <summary>
    /// Floor 1 has the same layout as floor 0, with forest sounds. With six names in the pool, each
    /// name comes up with probability one in six.
    /// </summary>
    static void AddFloor1(ref List<FloorAmbParams> _LFloorParams)
    {
        FloorAmbParams Params = new FloorAmbParams();
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Morning, "atmo_forest");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Midday, "atmo_forest");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Rain, "atmo_rain");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Evening, "atmo_forest");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Night, "atmo_forest");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Morning, "Take10-m");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Midday, "Take10-m");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Rain, string.Empty);
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Evening, "Take10-m");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Night, "Take10-m");

        SfxParams Sfx1 = new SfxParams();
        Sfx1.m_LSfx.Add("RND_forest_00");
        Sfx1.m_LSfx.Add("RND_forest_01");
        Sfx1.m_LSfx.Add("RND_forest_02");
        Sfx1.m_LSfx.Add("RND_forest_03");
        Sfx1.m_LSfx.Add("RND_forest_04");
        Sfx1.m_LSfx.Add("RND_forest_05");
        // Shorter waits than floor 0, between 3 and 8 seconds.
        Sfx1.m_MinSfxDelay = 3.0f;
        Sfx1.m_MaxSfxDelay = 8.0f;
        Sfx1.m_MinSfxVolume = 0.2f;
        Sfx1.m_MaxSfxVolume = 0.5f;
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Morning, Sfx1);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Midday, Sfx1);

        SfxParams Sfx2 = new SfxParams();
        Sfx2.m_LSfx.Add("RND_thunder_00");
        Sfx2.m_LSfx.Add("RND_thunder_01");
        Sfx2.m_MinSfxDelay = 6.0f;
        Sfx2.m_MaxSfxDelay = 10.0f;
        // Thunder volume rises with the floor: 0.2 to 0.4 on floor 0, 0.3 to 0.5 here, 0.4 to 0.6
        // on floor 2, 0.5 to 0.7 on floors 3 and 4, and 0.6 to 0.8 on floor 5.
        Sfx2.m_MinSfxVolume = 0.3f;
        Sfx2.m_MaxSfxVolume = 0.5f;
        Sfx2.m_LSfxIns.Add("RND_drop_00");
        Sfx2.m_LSfxIns.Add("RND_drop_01");
        Sfx2.m_LSfxIns.Add("RND_drop_02");
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Rain, Sfx2);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Evening, Sfx1);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Night, Sfx1);
        _LFloorParams.Add(Params);
    }

    /// <summary>
    /// Floor 2: water background and six water event sounds, with thunder and drops on rain.
    /// </summary>
    static void AddFloor2(ref List<FloorAmbParams> _LFloorParams)
    {
        FloorAmbParams Params = new FloorAmbParams();
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Morning, "atmo_water");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Midday, "atmo_water");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Rain, "atmo_rain");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Evening, "atmo_water");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Night, "atmo_water");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Morning, "Journey-m");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Midday, "Journey-m");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Rain, string.Empty);
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Evening, "Journey-m");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Night, "Journey-m");

        SfxParams Sfx1 = new SfxParams();
        Sfx1.m_LSfx.Add("RND_water_00");
        Sfx1.m_LSfx.Add("RND_water_01");
        Sfx1.m_LSfx.Add("RND_water_02");
        Sfx1.m_LSfx.Add("RND_water_03");
        Sfx1.m_LSfx.Add("RND_water_04");
        Sfx1.m_LSfx.Add("RND_water_05");
        Sfx1.m_MinSfxDelay = 3.0f;
        Sfx1.m_MaxSfxDelay = 8.0f;
        Sfx1.m_MinSfxVolume = 0.2f;
        Sfx1.m_MaxSfxVolume = 0.5f;
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Morning, Sfx1);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Midday, Sfx1);

        SfxParams Sfx2 = new SfxParams();
        Sfx2.m_LSfx.Add("RND_thunder_00");
        Sfx2.m_LSfx.Add("RND_thunder_01");
        Sfx2.m_MinSfxDelay = 5.0f;
        Sfx2.m_MaxSfxDelay = 10.0f;
        Sfx2.m_MinSfxVolume = 0.4f;
        Sfx2.m_MaxSfxVolume = 0.6f;
        Sfx2.m_LSfxIns.Add("RND_drop_00");
        Sfx2.m_LSfxIns.Add("RND_drop_01");
        Sfx2.m_LSfxIns.Add("RND_drop_02");
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Rain, Sfx2);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Evening, Sfx1);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Night, Sfx1);
        _LFloorParams.Add(Params);
    }

    /// <summary>
    /// Floor 3: wind background; its Sfx1 pool has only two names, so each plays about half the
    /// time.
    /// </summary>
    static void AddFloor3(ref List<FloorAmbParams> _LFloorParams)
    {
        FloorAmbParams Params = new FloorAmbParams();
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Morning, "atmo_wind");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Midday, "atmo_wind");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Rain, "atmo_rain");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Evening, "atmo_wind");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Night, "atmo_wind");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Morning, "Travels-m");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Midday, "Travels-m");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Rain, string.Empty);
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Evening, "Travels-m");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Night, "Travels-m");

        SfxParams Sfx1 = new SfxParams();
        Sfx1.m_LSfx.Add("RND_wind_00");
        Sfx1.m_LSfx.Add("RND_wind_01");
        Sfx1.m_MinSfxDelay = 3.0f;
        Sfx1.m_MaxSfxDelay = 8.0f;
        Sfx1.m_MinSfxVolume = 0.2f;
        Sfx1.m_MaxSfxVolume = 0.5f;
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Morning, Sfx1);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Midday, Sfx1);

        SfxParams Sfx2 = new SfxParams();
        Sfx2.m_LSfx.Add("RND_thunder_00");
        Sfx2.m_LSfx.Add("RND_thunder_01");
        Sfx2.m_MinSfxDelay = 6.0f;
        Sfx2.m_MaxSfxDelay = 10.0f;
        Sfx2.m_MinSfxVolume = 0.5f;
        Sfx2.m_MaxSfxVolume = 0.7f;
        Sfx2.m_LSfxIns.Add("RND_drop_00");
        Sfx2.m_LSfxIns.Add("RND_drop_01");
        Sfx2.m_LSfxIns.Add("RND_drop_02");
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Rain, Sfx2);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Evening, Sfx1);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Night, Sfx1);
        _LFloorParams.Add(Params);
    }

    /// <summary>
    /// Floor 4 reuses the forest background loop of floor 1 but has its own music and its own event
    /// pool.
    /// </summary>
    static void AddFloor4(ref List<FloorAmbParams> _LFloorParams)
    {
        FloorAmbParams Params = new FloorAmbParams();
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Morning, "atmo_forest");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Midday, "atmo_forest");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Rain, "atmo_rain");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Evening, "atmo_forest");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Night, "atmo_forest");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Morning, "GamePlayIdea-m");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Midday, "GamePlayIdea-m");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Rain, string.Empty);
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Evening, "GamePlayIdea-m");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Night, "GamePlayIdea-m");

        SfxParams Sfx1 = new SfxParams();
        Sfx1.m_LSfx.Add("RND_shroom_00");
        Sfx1.m_LSfx.Add("RND_shroom_01");
        Sfx1.m_LSfx.Add("RND_shroom_02");
        Sfx1.m_MinSfxDelay = 3.0f;
        Sfx1.m_MaxSfxDelay = 8.0f;
        Sfx1.m_MinSfxVolume = 0.2f;
        Sfx1.m_MaxSfxVolume = 0.5f;
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Morning, Sfx1);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Midday, Sfx1);

        SfxParams Sfx2 = new SfxParams();
        Sfx2.m_LSfx.Add("RND_thunder_00");
        Sfx2.m_LSfx.Add("RND_thunder_01");
        Sfx2.m_MinSfxDelay = 6.0f;
        Sfx2.m_MaxSfxDelay = 10.0f;
        Sfx2.m_MinSfxVolume = 0.5f;
        Sfx2.m_MaxSfxVolume = 0.7f;
        Sfx2.m_LSfxIns.Add("RND_drop_00");
        Sfx2.m_LSfxIns.Add("RND_drop_01");
        Sfx2.m_LSfxIns.Add("RND_drop_02");
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Rain, Sfx2);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Evening, Sfx1);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Night, Sfx1);
        _LFloorParams.Add(Params);
    }

    /// <summary>
    /// Floor 5: volcano. Its thunder has the shortest maximum wait of all floors, 9 seconds,
    /// against 10 or 12 elsewhere.
    /// </summary>
    static void AddFloor5(ref List<FloorAmbParams> _LFloorParams)
    {
        FloorAmbParams Params = new FloorAmbParams();
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Morning, "atmo_volcano");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Midday, "atmo_volcano");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Rain, "atmo_rain");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Evening, "atmo_volcano");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Night, "atmo_volcano");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Morning, "Omni-m");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Midday, "Omni-m");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Rain, string.Empty);
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Evening, "Omni-m");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Night, "Omni-m");

        SfxParams Sfx1 = new SfxParams();
        Sfx1.m_LSfx.Add("RND_volcano_00");
        Sfx1.m_LSfx.Add("RND_volcano_01");
        Sfx1.m_LSfx.Add("RND_volcano_02");
        Sfx1.m_LSfx.Add("RND_volcano_03");
        Sfx1.m_MinSfxDelay = 3.0f;
        Sfx1.m_MaxSfxDelay = 8.0f;
        Sfx1.m_MinSfxVolume = 0.2f;
        Sfx1.m_MaxSfxVolume = 0.5f;
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Morning, Sfx1);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Midday, Sfx1);

        SfxParams Sfx2 = new SfxParams();
        Sfx2.m_LSfx.Add("RND_thunder_00");
        Sfx2.m_LSfx.Add("RND_thunder_01");
        Sfx2.m_MinSfxDelay = 5.0f;
        Sfx2.m_MaxSfxDelay = 9.0f;
        Sfx2.m_MinSfxVolume = 0.6f;
        Sfx2.m_MaxSfxVolume = 0.8f;
        Sfx2.m_LSfxIns.Add("RND_drop_00");
        Sfx2.m_LSfxIns.Add("RND_drop_01");
        Sfx2.m_LSfxIns.Add("RND_drop_02");
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Rain, Sfx2);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Evening, Sfx1);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Night, Sfx1);
        _LFloorParams.Add(Params);
    }

    /// <summary>
    /// Floor 6 keeps the same background and event set in every state, rain included, so a weather
    /// change leaves the background name and event set unchanged. No music entries are added.
    /// </summary>
    static void AddFloor6(ref List<FloorAmbParams> _LFloorParams)
    {
        FloorAmbParams Params = new FloorAmbParams();
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Morning, "atmo_monster");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Midday, "atmo_monster");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Rain, "atmo_monster");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Evening, "atmo_monster");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Night, "atmo_monster");
        // The only floor with a background volume below the 1.0 default.
        Params.m_SoundBgVolume = 0.666f;

        SfxParams Sfx1 = new SfxParams();
        Sfx1.m_LSfx.Add("RND_monster_00");
        Sfx1.m_LSfx.Add("RND_monster_01");
        // Waits of 8 to 10 seconds and louder events, 0.5 to 0.7. There is no indoor list, so
        // nothing plays here while inside a level.
        Sfx1.m_MinSfxDelay = 8.0f;
        Sfx1.m_MaxSfxDelay = 10.0f;
        Sfx1.m_MinSfxVolume = 0.5f;
        Sfx1.m_MaxSfxVolume = 0.7f;
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Morning, Sfx1);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Midday, Sfx1);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Rain, Sfx1);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Evening, Sfx1);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Night, Sfx1);
        _LFloorParams.Add(Params);
    }

    /// <summary>
    /// Extra entry appended eighth, after floor 6. It has forest ambiance like floor 1 and the
    /// floor 0 music, with the same values in every state, so rain here plays neither atmo_rain nor
    /// empty music.
    /// </summary>
    static void AddFloor6bis(ref List<FloorAmbParams> _LFloorParams)
    {
        FloorAmbParams Params = new FloorAmbParams();
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Morning, "atmo_forest");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Midday, "atmo_forest");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Rain, "atmo_forest");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Evening, "atmo_forest");
        Params.m_DMeteoSoundBg.Add(MeteoTimeLine.MeteoState.Night, "atmo_forest");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Morning, "Transience-m");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Midday, "Transience-m");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Rain, "Transience-m");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Evening, "Transience-m");
        Params.m_DMeteoMusic.Add(MeteoTimeLine.MeteoState.Night, "Transience-m");

        SfxParams Sfx1 = new SfxParams();
        Sfx1.m_LSfx.Add("RND_forest_00");
        Sfx1.m_LSfx.Add("RND_forest_01");
        Sfx1.m_LSfx.Add("RND_forest_02");
        Sfx1.m_LSfx.Add("RND_forest_03");
        Sfx1.m_LSfx.Add("RND_forest_04");
        Sfx1.m_LSfx.Add("RND_forest_05");
        Sfx1.m_MinSfxDelay = 3.0f;
        Sfx1.m_MaxSfxDelay = 8.0f;
        Sfx1.m_MinSfxVolume = 0.2f;
        Sfx1.m_MaxSfxVolume = 0.5f;
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Morning, Sfx1);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Midday, Sfx1);
        // Rain gets the forest set too. There is no drop pool, so this floor plays no event sounds
        // inside a level.
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Rain, Sfx1);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Evening, Sfx1);
        Params.m_DMeteoSfxList.Add(MeteoTimeLine.MeteoState.Night, Sfx1);
        _LFloorParams.Add(Params);
    }
}
