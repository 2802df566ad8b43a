/*
 * Static game options store in-memory flags for sound, the lottery, the no-ads text and ad-driven
 * time-scale locking. The sound setters update the cache, persist through CoreDataSaver and then
 * fire their change action, so listeners react to a value that is already stored. The lottery flag
 * keeps no cache: it reads and writes MiniGame.LotteryPoolData.LotteryEnabled directly and
 * notifies subscribers. GameTimeScale wraps Unity's Time.timeScale, and its writes are ignored
 * while LockTimeScaleByAD is set.
 */
using UnityEngine;
using System;

namespace RC {
    /// <summary>
    /// Параметры игры
    /// </summary>
    public class CoreDataOptions {
        /// <summary>
        /// Кешированные параметры звука
        /// </summary>
        private static bool soundMusicActiveCache, soundEffectActiveCache;

        /// <summary>
        /// Kept only in memory: the setter neither persists the value nor raises an event, so it
        /// starts as false on each launch.
        /// </summary>
        private static bool noADSTextEnabledCache = false;


        public static bool noADSTextEnabled {
            get { return noADSTextEnabledCache; }
            set { noADSTextEnabledCache = value; }
        }


        /// <summary>
        /// Starts as an empty lambda so the setter can invoke it without a null check; listeners
        /// attach with +=.
        /// </summary>
        public static Action lotteryEnabledWasChanged		 		= ()=>{};
        public static bool lotteryEnabled {
            get { return MiniGame.LotteryPoolData.LotteryEnabled; }
            set { 
                // The new value is stored before notifying, so handlers that read lotteryEnabled
                // see it.
                MiniGame.LotteryPoolData.LotteryEnabled = value;       
                lotteryEnabledWasChanged();
            }
        }


        /// <summary>
        /// Звук вкл/выкл
        /// </summary>
        public static Action soundMusicActiveWasChanged		 		= ()=>{};
        public static Action soundEffectActiveCacheWasChanged 		= ()=>{};

        public static bool soundMusicActive {
            get { return soundMusicActiveCache; }
            set {
                // The order is cache, then save, then event, so listeners observe a value that has
                // already been written.
                soundMusicActiveCache = value;
                CoreDataSaver.SaveSoundMusicState();
                soundMusicActiveWasChanged();
            }
        }

        public static bool soundEffectActive {
            get { return soundEffectActiveCache; }
            set {
                soundEffectActiveCache = value;
                CoreDataSaver.SaveSoundEffectState();
                soundEffectActiveCacheWasChanged();
            }
        }


        /// <summary>
        /// Включен ли Everyplay
        /// </summary>
        /// 
        public static bool EveryplayActive {
            // The Everyplay getters return constants, so this stays false whatever
            // EveryplayIsEnable holds.
            get { return false; }
        }

        /// <summary>
        /// Доступен ли Everyplay для активирования
        /// </summary>
        /// 
        public static bool EveryplayEnable {
            get { return false; }
        }

        /// <summary>
        /// Включаем всегдя запись видео с Everyplay?
        /// </summary>
        /// 
        public static bool EveryplayVideoRecordingActive {
            get { return false; }
        }

        /// <summary>
        /// Поддерживает ли устройство работу с Everyplay?
        /// </summary>
        /// 
        public static bool EveryplayDeviceActivity {
            get { return false; }
        }

        /// <summary>
        /// Может ли устройство запускать проект Lava?
        /// </summary>
        /// 
        public static bool LavaDeviceActivity {
            get { return true; }
        }

        /// <summary>
        /// Поддерживает ли устройство работу с Everyplay?
        /// </summary>
        /// 
        public static bool EveryplayDeviceSupported {
            get { return false; }
        }

        public static bool ForceFrameRateSupported { get { return true; } }

        /// <summary>
        /// Включен ли Everyplay
        /// </summary>
        /// 
        public static bool EveryplayIsEnable = false;

        public static Action EveryplayVideoRecordingActiveCacheWasChanged = () => { };

        /// <summary>
        /// While this is true, the GameTimeScale setter does nothing.
        /// </summary>
        private static bool lockTimeScaleByAD = false;
        public static bool LockTimeScaleByAD {
            get {
                // Logging happens only when the dev menu's debug flag is on.
                if (RC.UI.SplashDevMenu.isLogDebugInfo) {
                    Debug.Log("CoreDataOptions.LockTimeScaleByAD : get: "+lockTimeScaleByAD);
                }
				return lockTimeScaleByAD;
            }
            set {
                
                if (RC.UI.SplashDevMenu.isLogDebugInfo) {
                    Debug.Log("CoreDataOptions.LockTimeScaleByAD : set: " + lockTimeScaleByAD);
                }
				lockTimeScaleByAD = value;
			}
        }
        public static float GameTimeScale {
            get {
                float left = Time.timeScale;
                return left;
            }
            set {
				// Writes made during the lock are dropped, not queued. For example, setting 1
				// while locked leaves Time.timeScale at its current value, and clearing the lock
				// does not apply that 1.
				if (LockTimeScaleByAD) {
					return;
				}
                float left = value;
                if (RC.UI.SplashDevMenu.isLogDebugInfo) {
                    Debug.Log("CoreDataOptions.GameTimeScale : set: " + left);
                }

                // In Unity, 0 stops scaled time and 1 is normal speed.
                Time.timeScale = left;
            }
        }

    }
}
