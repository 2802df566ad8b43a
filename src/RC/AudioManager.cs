/*
 * Plays background music and sound effects for the whole game from one persistent instance that
 * InitAudio creates from a prefab. Music runs on a single source: a timer every half second calls
 * playOstClip, which takes the next clip from the list of the category set by game-state changes.
 * Effects use a growing pool of child AudioSources handed out by getVacantAudioSource and matched
 * to clips by ClipNameID. Looping motor, boost and flight effects are reserved with PlaySpecialFx
 * and restarted from Update, because playTrack turns looping off. Option and pause events only
 * mute or unmute sources; they do not stop playback.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;

namespace RC
{
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// Set through PlayAnywayFlightFx; lets plaingFlightFx run even when its named event is not
        /// active.
        /// </summary>
        private static bool playAnywayFlightFx = false;
        [SerializeField]
        private AudioSource fxAudioSourcePref;
        [SerializeField]
        private AudioSource ostAudioSource;

        /// <summary>
        /// Effect clips are searched by ClipName on each request; playFx and playHitFx use the
        /// first match, while the Update loops keep the last match.
        /// </summary>
        [SerializeField] private List<AudioClipExt> FXClips = new List<AudioClipExt>();
        [SerializeField] private List<AudioClipExt> MenuOSTClips = new List<AudioClipExt>();
        [SerializeField] private List<AudioClipExt> ConstructorOSTClips = new List<AudioClipExt>();
        [SerializeField] private List<AudioClipExt> GameOSTClips = new List<AudioClipExt>();
        [SerializeField] private List<AudioClipExt> TournamentOSTClips = new List<AudioClipExt>();

        /// <summary>
        /// Here must be pool of simultaneous played AudioSources to play effects in one time.
        /// </summary>
        private List<AudioSource> poolOfFxAudioSources = new List<AudioSource>();

        /// <summary>
        /// Index in list of clips for playing, it is private and will be turned after play clip.
        /// </summary>
        private Dictionary<OSTClipsCategory, int> indexOfClipInCategory = new Dictionary<OSTClipsCategory, int>();
        /// <summary>
        /// Maps each category to its serialized clip list; filled in OnEnable alongside the
        /// per-category next-clip index.
        /// </summary>
        private Dictionary<OSTClipsCategory, List<AudioClipExt>> listOfClipsPerCategory = new Dictionary<OSTClipsCategory, List<AudioClipExt>>(); 

        /// <summary>
        /// Character of music for menu.
        /// </summary>
        public enum OSTClipsCategory
        {
            Menu,
            Constructor,
            InGame,
            Tournament
        }
        /// <summary>
        /// Set by gameStateChanged and read by playOstClip on every tick; starts as Menu, the enum
        /// default.
        /// </summary>
        private OSTClipsCategory activeOSTCategory;

        
        /// <summary>
        /// Category whose music was last stopped on a switch; playOstClip compares it with
        /// activeOSTCategory to detect a change.
        /// </summary>
        private OSTClipsCategory activeOSTCategoryOld;

        /// <summary>
        /// MenuOST id to access: 1xxxx
        /// ConstructorOST id to access: 2xxxx
        /// GameOST id to access: 3xxxx
        /// TournamentOST id to access: 4xxxx
        /// Clicks and effects id to access: 5xxxx 
        /// </summary>
        public enum ClipNameID
        {
            // OST`s Ids. 
            MenuOST_1 = 10000,
            MenuOST_2 = 10001,
            MenuOST_3 = 10002,

            ConstructorOST_1 = 20000,

            GameOST_1 = 30000,
            GameOST_2 = 30001,
            GameOST_3 = 30002,

            TournamentOST_1 = 40000,

            // FX`s IDs.
            Click_base = 50000,
            Click_clothes = 50001,
            Click_getpart = 50002,
            Click_putpart = 50003,
            Click_sold = 50004,
            Loot_battary = 50005,
            Loot_checkpoint = 50006,
            Loot_coins = 50007,
            Loot_dropbox = 50008,
            Loot_newrecord = 50009,
            Part_boost = 50010,
            Part_crash = 50011,
            Part_energylow = 50012,
            /// <summary>
            /// Numbered out of sequence within the effect range; this class only compares IDs for
            /// equality with ClipName, never by order.
            /// </summary>
            Part_energylowlong = 50027,
            Part_explosion = 50013,
            Part_hithead = 50014,
            Part_metallbox = 50015,
            Part_motorA = 50016,
            Part_motorB = 50017,
            Part_motorC = 50018,
            Part_otherHitGround = 50019,
            Part_otherHitPart = 50020,
            Part_sleightBell = 50021,
            Part_smithersHit = 50022,
            Part_wheelgroundHit = 50023,
            UI_LevelEndFail = 50024,
            UI_LevelEndFinish = 50025
        }

        private AudioManager()
        {

        }

        public static bool PlayAnywayFlightFx { set { playAnywayFlightFx = value; } }

        #region INIT METHODS

        /// <summary>
        /// Set only by InitAudio; every static method of this class returns early while it is null.
        /// </summary>
        private static AudioManager instanceCache;

        /// <summary>
        /// AudioManager instance getter.
        /// </summary>
        public static AudioManager Instance
        {
            get
            {
                return instanceCache;
            }
        }

        /// <summary>
        /// Only the first call creates a copy of the given prefab, and later calls are ignored even
        /// with a different prefab. instanceCache is assigned after Instantiate returns, so the
        /// copy's Awake and OnEnable, which Unity runs during Instantiate, still see Instance as
        /// null.
        /// </summary>
        public static void InitAudio(AudioManager audioManager)
        {
            if (instanceCache == null)
            {
                var amTmp = Instantiate(audioManager);
                instanceCache = amTmp;
            }
        }
        
        /// <summary>
        /// This method starting main runabuty of AudioManager
        /// </summary>
        private void Start()
        {
            // Started by method name, so renaming playOstClip silently stops the music loop; the
            // half-second period sets how quickly a finished track or a category switch is
            // noticed.
            InvokeRepeating("playOstClip", 0f, 0.5f);
        }

        private void OnEnable()
        {
            // Every category starts at clip index 0 and is mapped to its serialized list;
            // playOstClip warns and returns for any category missing here.
            indexOfClipInCategory.Add(OSTClipsCategory.Menu, 0);
            indexOfClipInCategory.Add(OSTClipsCategory.Constructor, 0);
            indexOfClipInCategory.Add(OSTClipsCategory.InGame, 0);
            indexOfClipInCategory.Add(OSTClipsCategory.Tournament, 0);
           
            listOfClipsPerCategory.Add(OSTClipsCategory.Menu, MenuOSTClips);
            listOfClipsPerCategory.Add(OSTClipsCategory.Constructor, ConstructorOSTClips);
            listOfClipsPerCategory.Add(OSTClipsCategory.InGame, GameOSTClips);
            listOfClipsPerCategory.Add(OSTClipsCategory.Tournament, TournamentOSTClips);
            CoreDataOptions.soundEffectActiveCacheWasChanged += soundEffectStateChanged;
            CoreDataOptions.soundMusicActiveWasChanged += soundMusicStateChanged;
            // These subscriptions are removed in OnDisable; startAudio has to come after the
            // dictionaries are filled because it calls playOstClip.
            CoreData.GameStateChanged += gameStateChanged;
            startAudio();
        }

        private void Update()
        {
            // Each call returns early unless its effect was reserved with PlaySpecialFx, its
            // source exists and the game state is gameRuning.
            plaingMotorFx();
            plaingBoostFx();
            plaingFlightFx();
        }

        void OnApplicationPause(bool pauseStatus)
        {
            //!!! OnApplicationPause called always after OnApplicationFocus(false)
            //!!! but not reverce.
            if (pauseStatus)
            {
                PauseAudio();
            }
            else
            {
                PlayAudio();
            }
            
        }

        void OnApplicationFocus(bool focusStatus)
        {
            if (focusStatus)
            {
                PlayAudio();
            }
            else
            {
                PauseAudio();
            }

        }

        void OnDisable()
        {
            // Mutes rather than stops, then unsubscribes so the static events no longer reach a
            // disabled instance.
            PauseAudio();
            
            CoreDataOptions.soundEffectActiveCacheWasChanged -= soundEffectStateChanged;
            CoreDataOptions.soundMusicActiveWasChanged -= soundMusicStateChanged;
            CoreData.GameStateChanged -= gameStateChanged;
        }

        void OnApplicationQuit()
        {
            PauseAudio();
        }

        void soundEffectStateChanged()
        {
            setMuteForFx(!CoreDataOptions.soundEffectActive);
        }

        void soundMusicStateChanged()
        {
            setMuteForAudio(!CoreDataOptions.soundMusicActive);
        }

        void gameStateChanged(object sender, EventArgs e)
        {
            if(Instance == null)
            {
                return;
            }
            // States not listed leave the current category unchanged, so the music carries on
            // through them.
            switch (CoreData.gameState)
            {
                case CoreData.GameState.mainMenu:
                case CoreData.GameState.startLoadingMenu:
                    activeOSTCategory = OSTClipsCategory.Menu;
                  
                    break;

                case CoreData.GameState.carBuild:
                case CoreData.GameState.roverBuilderMenu:
                    activeOSTCategory = OSTClipsCategory.Constructor;
              
                    break;

                case CoreData.GameState.startGame:
                    // Only startGame looks at the mode: Tournament gets its own list, and every
                    // other mode uses InGame.
                    switch (CoreData.gameMode.Id)
                    {
                        case CoreData.GameModeId.Tournament:
                            activeOSTCategory = OSTClipsCategory.Tournament;
                           
                            break;
                        default:
                            activeOSTCategory = OSTClipsCategory.InGame;
            
                            break;
                    }
                    break;
            }
        }

        #endregion INIT METHODS

        #region PUBLIC API

        public static bool IsFxActive(ClipNameID clipName)
        {
            if (Instance == null)
            {
                return false;
            }

            return Instance.isFxActive(clipName);
        }

        public static void PlayFx(ClipNameID clipName)
        {
            if (Instance == null)
            {
                return;
            }

            // Effects are dropped, not queued, while a scene cross-fade runs.
            if (SceneSwitcher.CrossFadeActive)
            {
                return;
            }
            Instance.playFx(clipName);
        }
        

        //use it only in loop
        //if sound wasnʼt interrupted - play it once again
        public static void StopFx(ClipNameID clipName)
        {
            if (Instance == null)
            {
                return;
            }
            Instance.stopFx(clipName);
        }

        public static void PlayLootFx(BaseLoot.LootType lootType)
        {
            if (Instance == null)
            {
                return;
            }

            if (SceneSwitcher.CrossFadeActive)
            {
                return;
            }

            // Loot types not listed below also fall back to the coins clip.
            ClipNameID clipId = ClipNameID.Loot_coins;

            switch (lootType)
            {
                case BaseLoot.LootType.Battary:
                    clipId = ClipNameID.Loot_battary;
                    break;
                case BaseLoot.LootType.DropBox:
                    clipId = ClipNameID.Loot_dropbox;
                    break;
                //Money
                case BaseLoot.LootType.Money01:
                case BaseLoot.LootType.Money03:
                case BaseLoot.LootType.Money05:
                //Pumpkin
                case BaseLoot.LootType.Pumpkin:
                //Token
                case BaseLoot.LootType.Token:
                    clipId = ClipNameID.Loot_coins;
                    break;
            }

            // stopFx only mutes earlier copies of this clip, which keep their sources busy until
            // they end, so playFx takes another vacant source and the new sound starts from the
            // beginning.
            Instance.stopFx(clipId);
            Instance.playFx(clipId);
        }

        /// <summary>
        /// The default force of -1 plays the clip at its own volume; other values are scaled in
        /// playHitFx.
        /// </summary>
        public static void PlayHitFx(ClipNameID clipName, float force = -1)
        {
            if (Instance == null)
            {
                return;
            }

            if (SceneSwitcher.CrossFadeActive)
            {
                return;
            }
            Instance.playHitFx(clipName, force);
        }

        public static void PauseAudio()
        {
            if (Instance == null)
            {
                return;
            }
            // Muting leaves every source playing at its current position; the mute helpers also
            // reset pitch to 1.
            Instance.setMuteForFx(true);
            Instance.setMuteForAudio(true);
        }

        public static void PlayAudio()
        {
            if (Instance == null)
            {
                return;
            }

            // Restores mute from the user's sound options instead of unmuting outright.
            Instance.setMuteForFx(!CoreDataOptions.soundEffectActive);
            Instance.setMuteForAudio(!CoreDataOptions.soundMusicActive);
        }

        public static void PlaySpecialFx(AudioManager.SpecialAudioEffect spFx)
        {
            if (Instance == null)
            {
                return;
            }
            Instance.playSpecialFx(spFx);
        }

        public static void StopSpecialFx(AudioManager.SpecialAudioEffect spFx)
        {
            if (Instance == null)
            {
                return;
            }
            Instance.stopSpecialFx(spFx);
        }

        #region Special Fx

        /// <summary>
        /// True between StartControlFxAudio and StopControlFxAudio; each acts only when it changes
        /// the flag, so repeated calls do nothing.
        /// </summary>
        static public bool controlFxAudioEnabled;

        /// <summary>
        /// On scene start on game. Will be turn off all fx.
        /// </summary>
        public static void StartControlFxAudio()
        {
            if (Instance == null)
            {
                return;
            }
            if (!controlFxAudioEnabled)
            {
                controlFxAudioEnabled = true;
            }
            else
            {
                return;
            }
            // Stops and frees every pooled source and forgets all reserved special effects, which
            // then need PlaySpecialFx again.
            Instance.turnOffAllFx();
        }

        public static void StopControlFxAudio()
        {
            if (Instance == null)
            {
                return;
            }
            if (controlFxAudioEnabled)
            {
                controlFxAudioEnabled = false;
            }
            else
            {
                return;
            }
            Instance.turnOffAllFx();
        }

        #endregion Special Fx

        #endregion PUBLIC API

        #region INTERNAL IMPLEMENTATION

        private void startAudio()
        {
            // Three music lists are replaced with what Shuffle returns; the Tournament list is
            // left as assigned.
            MenuOSTClips = MenuOSTClips.Shuffle();
            GameOSTClips = GameOSTClips.Shuffle();
            ConstructorOSTClips = ConstructorOSTClips.Shuffle();
         
            // Keeps the manager and its pooled child sources across scene loads.
            DontDestroyOnLoad(gameObject);
            PlayAudio();

            // Runs one tick at once instead of waiting for the first InvokeRepeating call from
            // Start.
            playOstClip();
        }

        private void playOstClip()
        {
            int clipIntegralIndex = 0;
            if (indexOfClipInCategory.ContainsKey(activeOSTCategory))
            {
                clipIntegralIndex = indexOfClipInCategory[activeOSTCategory];
            }
            else
            {
                Debug.LogWarning("AudioManager.playOstClip : category " + activeOSTCategory + " not registered.");
                return;
            }

            if (!listOfClipsPerCategory.ContainsKey(activeOSTCategory))
            {
                Debug.LogWarning("AudioManager.playOstClip : category clips " + activeOSTCategory + " not added.");
                return;
            }

            // A category switch stops the current track only while music is unmuted; while muted,
            // the old category stays recorded and the switch is applied on the first tick after
            // unmuting.
            if (activeOSTCategoryOld != activeOSTCategory)
            {
                if (!ostAudioSource.mute)
                {
                    ostAudioSource.Stop();
                    activeOSTCategoryOld = activeOSTCategory;
                }
            }

            // A track starts only when the source is idle, so the current track plays to its end
            // unless a category switch stops it.
            if (!ostAudioSource.mute)
            {
                if (!ostAudioSource.isPlaying)
                {
                    var audioClip = listOfClipsPerCategory[activeOSTCategory][clipIntegralIndex];
                    playTrack(ostAudioSource, audioClip, 0, false, true);
                    
                    // Advance and wrap the index: with three clips, index 2 goes back to 0. Each
                    // category keeps its own position between switches.
                    clipIntegralIndex = clipIntegralIndex + 1 < listOfClipsPerCategory[activeOSTCategory].Count ? clipIntegralIndex + 1 : 0;
                    indexOfClipInCategory[activeOSTCategory] = clipIntegralIndex;

                }
            }
        }

        private void playHitFx(ClipNameID clipName, float force = -1f)
        {
            // The source is taken before the clip search, so an unknown ID can still add an idle
            // source to the pool.
            var audioSource = getVacantAudioSource();

            foreach (var clip in FXClips)
            {
                if (clip.ClipName == clipName)
                {
                    var forceMin = 10f;
                    var forceMax = 20f;
                    var volMin = 0.2f;
                    var volInitial = clip.Volume;
                    // Volume rises linearly from 0 at force 10 to the clip volume minus 0.2 at
                    // force 20, with a floor of 0.2: force 15 with clip volume 1 gives 0.5 * 0.8 =
                    // 0.4, and force 12 gives 0.16, raised to 0.2. Values above 1 are capped at 1
                    // by playTrack.
                    if (force != -1)
                    {
                        if (force < forceMin)
                        {
                            // Hits softer than forceMin make no sound.
                            break;
                        }
                        var nkoef = (force - forceMin) / (forceMax - forceMin);
                        var volDelta = nkoef * (volInitial - volMin);
                        volDelta = volDelta < volMin ? volMin : volDelta;
                        clip.Volume = volDelta;
                    }
                    playTrack(audioSource, clip, 0);
                    // The clip's stored volume is changed only for the playTrack call and restored
                    // right after.
                    clip.Volume = volInitial;
                    break;
                }

            }
        }

        private bool isFxActive(ClipNameID clipName)
        {
            foreach (var clip in FXClips)
            {
                if (clip.ClipName == clipName)
                {
                    foreach(AudioSource audioSource in poolOfFxAudioSources)
                    {
                        // Matching is by the clip name on the source; isPlaying is checked first,
                        // so idle sources whose clip is still unset are skipped.
                        if(audioSource.isPlaying && audioSource.clip.name.Equals(clip.Clip.name))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private void playFx(ClipNameID clipName)
        {

            var audioSource = getVacantAudioSource();

            foreach (var clip in FXClips)
            {
                if (clip.ClipName == clipName)
                {
                    playTrack(audioSource, clip, 0);
                    break;
                }

            }
        }

        private void stopFx(ClipNameID clipName)
        {
            foreach (var clip in FXClips)
            {
                if (clip.ClipName == clipName)
                {
                    foreach (AudioSource audioSource in poolOfFxAudioSources)
                    {
                        if (audioSource.isPlaying && audioSource.clip.name.Equals(clip.Clip.name))
                        {
                            // Muted, not stopped: the source stays busy and getVacantAudioSource
                            // will not hand it out until the clip ends.
                            audioSource.mute = true;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// With usePitch true the source keeps its current pitch; otherwise the clip's pitch is
        /// applied, clamped to -3..3. isAudioClip makes mute follow the music option instead of the
        /// effect option. Looping is turned off, so repeating sounds rely on their callers
        /// restarting them.
        /// </summary>
        private void playTrack(AudioSource audioSource, AudioClipExt audioClip, float startState = 0, bool usePitch = false, bool isAudioClip = false)
        {
            if (audioClip != null)
            {
                if (!usePitch)
                {
                    audioSource.pitch = audioClip.Pitch;
                    audioSource.pitch = audioSource.pitch < -3.0f ? -3.0f : audioSource.pitch;
                    audioSource.pitch = audioSource.pitch > 3.0f ? 3.0f : audioSource.pitch;
                }

                audioSource.clip = audioClip.Clip;
                audioSource.volume = audioClip.Volume < 0 ? 0 : audioClip.Volume;
                audioSource.volume = audioClip.Volume > 1 ? 1 : audioClip.Volume;
                audioSource.time = (startState < 0 ? 0 : startState);
                // A start position beyond the clip length plays from 0, e.g. a 2.3 s boost restart
                // on a 2 s clip.
                audioSource.time = startState > audioClip.Clip.length ? 0 : startState;
                audioSource.loop = false;
                if (isAudioClip)
                {
                    audioSource.mute = !CoreDataOptions.soundMusicActive;
                }
                else
                {
                    audioSource.mute = !CoreDataOptions.soundEffectActive;
                }
                audioSource.Play();
            }
        }


        /// <summary>
        /// Each special effect in game instantiate only once in one time for minimize duplication.
        /// </summary>
        public enum SpecialAudioEffect { BoostFx, FlightFx, MotorFx }
        /// <summary>
        /// Reserved special effects: the flag says the effect is wanted, and the source is the one
        /// set aside for it.
        /// </summary>
        private Dictionary<SpecialAudioEffect, bool> activeSpecialEffect = new Dictionary<SpecialAudioEffect, bool>();
        private Dictionary<SpecialAudioEffect, AudioSource> specialEffectSource = new Dictionary<SpecialAudioEffect, AudioSource>();

        private void playSpecialFx(SpecialAudioEffect spFx)
        {
            // A second request while the effect is active is ignored, so each effect holds at most
            // one source.
            if (activeSpecialEffect.ContainsKey(spFx))
            {
                if (activeSpecialEffect[spFx])
                {
                    return;
                }
                else
                {
                    activeSpecialEffect[spFx] = true;
                    specialEffectSource[spFx] = getVacantAudioSource();
                    // The SoundActive tag keeps getVacantAudioSource from handing this source to
                    // other sounds, even while it is silent before Update starts it.
                    specialEffectSource[spFx].tag = TagPresets.SoundActive;
                }
            }
            else
            {
                activeSpecialEffect[spFx] = true;
                specialEffectSource[spFx] = getVacantAudioSource();
                specialEffectSource[spFx].tag = TagPresets.SoundActive;
            }
        }

        /// <param name="spFx"></param>
        private void stopSpecialFx(SpecialAudioEffect spFx)
        {
            if (activeSpecialEffect.ContainsKey(spFx))
            {
                // The flag stays in the dictionary as false; removing the source alone is enough
                // to make the Update loops skip this effect.
                activeSpecialEffect[spFx] = false;
            }

            if (specialEffectSource.ContainsKey(spFx))
            {
                specialEffectSource[spFx].mute = true;
                specialEffectSource[spFx].Stop();
                // Frees the source for reuse by getVacantAudioSource.
                specialEffectSource[spFx].tag = TagPresets.SoundFree;

                specialEffectSource.Remove(spFx);
            }
        }
        
        private void setMuteForFx(bool mute)
        {
            foreach (AudioSource audioSource in poolOfFxAudioSources)
            {
                if (audioSource != null)
                {
                    audioSource.mute = mute;
                    // Pitch is reset as well; the motor loop sets it again every frame while
                    // unmuted.
                    audioSource.pitch = 1f;
                }
            }
        }

        private void setMuteForAudio(bool mute)
        {
            if (ostAudioSource != null)
            {
                ostAudioSource.mute = mute;
                ostAudioSource.pitch = 1f;
            }
        }

        private void turnOffAllFx()
        {
            foreach (AudioSource audioSource in poolOfFxAudioSources)
            {
                audioSource.Stop();
                audioSource.tag = TagPresets.SoundFree;
            }

            activeSpecialEffect.Clear();
            specialEffectSource.Clear();
        }

        private AudioSource getVacantAudioSource()
        {
            foreach (var audioSource in poolOfFxAudioSources)
            {
                // A source counts as vacant only if it is idle and tagged SoundFree; the first one
                // found is reset and returned.
                if (!audioSource.isPlaying && audioSource.tag.Equals(TagPresets.SoundFree))
                {
                    audioSource.pitch = 1f;
                    audioSource.volume = 1f;
                    audioSource.time = 0f;
                    audioSource.mute = !CoreDataOptions.soundEffectActive;
                    return audioSource;
                }
            }

            // When no source is vacant, a new child object is created, so the pool only grows and
            // nothing here removes entries.
            var gObj = new GameObject("FxAudioSource");
            var aSource = gObj.AddComponent<AudioSource>();
            gObj.transform.parent = gameObject.transform; //attching as child from core gameobject;


            poolOfFxAudioSources.Add(aSource);
            aSource.tag = TagPresets.SoundFree;
            return aSource;
        }

        /// <summary>
        /// Motor FX inside OnUpdate needed by his effect. He will be pitch when vehicle is fly.
        /// </summary>
        private void plaingMotorFx()
        {
            if (!activeSpecialEffect.ContainsKey(SpecialAudioEffect.MotorFx))
            {
                return;
            }

            if (!specialEffectSource.ContainsKey(SpecialAudioEffect.MotorFx))
            {
                return;
            }

            if (specialEffectSource[SpecialAudioEffect.MotorFx] == null)
            {
                return;
            }

            if (CoreData.gameState != CoreData.GameState.gameRuning)
            {
                return;
            }

            // Uses the last FXClips entry with this ID, since the loop continues after a match.
            AudioClipExt clip = new AudioClipExt();
            foreach (var c in FXClips)
            {
                if (c.ClipName == ClipNameID.Part_motorB)
                {
                    clip = c;
                    continue;
                }
            }

            if (clip == null)
            {
                return;
            }

            if (activeSpecialEffect[SpecialAudioEffect.MotorFx] && !specialEffectSource[SpecialAudioEffect.MotorFx].mute)
            {
                // Pitch follows car speed in either direction: a speed of -25 gives 2.5.
                var pitch = Mathf.Abs(CarBlackBox.speed) / 10.0f;
                specialEffectSource[SpecialAudioEffect.MotorFx].pitch = pitch;
                if (!specialEffectSource[SpecialAudioEffect.MotorFx].isPlaying)
                {
                    // playTrack replaces this pitch with the clip's own pitch until the next frame
                    // sets it again.
                    playTrack(specialEffectSource[SpecialAudioEffect.MotorFx], clip, 0);
                }
                else
                {
                    // The source does not loop, so it is restarted from 0 within 0.005 s of the
                    // clip end to keep the motor sound continuous.
                    if (specialEffectSource[SpecialAudioEffect.MotorFx].time >= clip.Clip.length - 0.005f)
                    {
                        playTrack(specialEffectSource[SpecialAudioEffect.MotorFx], clip, 0);
                    }
                }
            }
        }

        private void plaingBoostFx()
        {
            if (!activeSpecialEffect.ContainsKey(SpecialAudioEffect.BoostFx))
            {
                return;
            }

            if (!specialEffectSource.ContainsKey(SpecialAudioEffect.BoostFx))
            {
                return;
            }

            if (specialEffectSource[SpecialAudioEffect.BoostFx] == null)
            {
                return;
            }

            if (CoreData.gameState != CoreData.GameState.gameRuning)
            {
                return;
            }

            AudioClipExt clip = new AudioClipExt();
            foreach (var c in FXClips)
            {
                if (c.ClipName == ClipNameID.Part_boost)
                {
                    clip = c;
                    continue;
                }
            }

            if (clip == null)
            {
                return;
            }

            if (activeSpecialEffect[SpecialAudioEffect.BoostFx] && !specialEffectSource[SpecialAudioEffect.BoostFx].mute)
            {
                if (!specialEffectSource[SpecialAudioEffect.BoostFx].isPlaying)
                {
                    // The first start skips the opening 0.1 s.
                    playTrack(specialEffectSource[SpecialAudioEffect.BoostFx], clip, 0.1f);
                }
                else
                {
                    // Near the end the boost jumps back to 2.3 s and repeats the tail: with a 4 s
                    // clip it jumps when time reaches 3.5 s.
                    if (specialEffectSource[SpecialAudioEffect.BoostFx].time >= clip.Clip.length - 0.5f)
                    {
                        playTrack(specialEffectSource[SpecialAudioEffect.BoostFx], clip, 2.3f);
                    }
                }
            }
        }

        private void plaingFlightFx()
        {
            if (!activeSpecialEffect.ContainsKey(SpecialAudioEffect.FlightFx))
            {
                return;
            }

            if (!specialEffectSource.ContainsKey(SpecialAudioEffect.FlightFx))
            {
                return;
            }

            if (specialEffectSource[SpecialAudioEffect.FlightFx] == null)
            {
                return;
            }

            // The flight sound plays only while the named event is active or PlayAnywayFlightFx
            // was set to true.
            if (!CoreData.EventActive("Xmas2015") && !playAnywayFlightFx)
            {
                return;
            }

            if (CoreData.gameState != CoreData.GameState.gameRuning)
            {
                return;
            }

            AudioClipExt clip = new AudioClipExt();
            foreach (var c in FXClips)
            {
                if (c.ClipName == ClipNameID.Part_sleightBell)
                {
                    clip = c;
                    continue;
                }
            }

            if (clip == null)
            {
                return;
            }

            if (activeSpecialEffect[SpecialAudioEffect.FlightFx] && !specialEffectSource[SpecialAudioEffect.FlightFx].mute)
            {
                if (!specialEffectSource[SpecialAudioEffect.FlightFx].isPlaying)
                {
                    playTrack(specialEffectSource[SpecialAudioEffect.FlightFx], clip, 0);
                }
                else
                {
                    // Restarted from 0 once within 0.755 s of the end.
                    if (specialEffectSource[SpecialAudioEffect.FlightFx].time >= clip.Clip.length - 0.755f)
                    {
                        playTrack(specialEffectSource[SpecialAudioEffect.FlightFx], clip, 0);
                    }
                }
            }
        }

        #endregion INTERNAL IMPLEMENTATION

    }
}
