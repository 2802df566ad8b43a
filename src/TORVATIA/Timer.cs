using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RC {
    public partial class GlobalTimeCounter {
        /// <summary>
        /// The numeric values are stored in saved strings, so the existing numbers must not change.
        /// </summary>
        public enum TimerType {
            OnlyRealtimeTime = 0,
            LocalTime = 1,
            ServerTime = 2
        }

        public sealed class Timer {
            public readonly string Id;
            /// <summary>
            /// Each timer owns exactly one node for its whole life, and list membership of that
            /// node is its active state.
            /// </summary>
            public readonly LinkedListNode<Timer> node;
            public Action<Timer> OnLoadAction;
            public Action<Timer> OnSaveAction;
            public Action<Timer> OnTimeHasComeAction;
            public float seconds;
            public float target;
            public TimerType type;

            public Timer(string id) {
                Id = id;
                // Created with the timer so it can be moved in and out of activeTimers without any
                // allocation.
                node = new LinkedListNode<Timer>(this);
            }

            #region IsComplete
            /// <summary>
            /// Таймер отработал или нет
            /// </summary>
            /// <returns>Да/Нет, разница - это Boolean</returns>
            public bool IsComplete {
                get { return target > 0 && seconds >= target; }
            }
            #endregion

            public bool IsStopwatches {
                get { return target <= 0; }
            }

            /// <summary>
            /// Таймер обновляется или нет
            /// </summary>
            /// <returns>Да/Нет, разница - это Boolean</returns>
            public bool IsActive {
                // Compares against the shared static list, so a timer detached by Disable or by a
                // completed run reports false.
                get { return node.List == activeTimers; }
            }

            /// <summary>
            /// Оставшееся время до колбека
            /// </summary>
            /// <returns>Сколько секунд должно пройти до колбека. Если время меньше 0, то функция возвращает 0.</returns>
            public float Remaining {
                // For a stopwatch with target 0 this is always 0.
                get { return Math.Max(0, target - seconds); }
            }

            /// <summary>
            /// Время, которое выходит за target
            /// </summary>
            /// <returns>Сколько секунд прошло после target. Если seconds меньше target, то функция возвращает 0.</returns>
            public float Overtime {
                get { return Math.Max(0, seconds - target); }
            }

            /// <summary>
            /// Обновляет Параметры у созданного таймера
            /// </summary>
            /// <param name="otherTimer">Параметры уже созданного таймера</param>
            /// <returns name="Timer">Таймер</returns>
            public Timer SetParameters(Timer otherTimer) {
                seconds = otherTimer.seconds;
                target = otherTimer.target;
                type = otherTimer.type;
                return this;
            }

            /// <summary>
            /// Обновляет Параметры у созданного таймера
            /// </summary>
            /// <param name="type">Тип таймера</param>
            /// <param name="target">Сколько секунд должно пройти до колбека</param>
            /// <param name="seconds">Сколько секунд уже прошло</param>
            /// <returns name="Timer">Таймер</returns>
            public Timer SetParameters(TimerType type, float target, float seconds = 0) {
                this.seconds = seconds;
                this.target = target;
                this.type = type;
                return this;
            }

            /// <summary>
            /// Обновляет Все параметры у созданного таймера, включая колбеки
            /// </summary>
            /// <param name="otherTimer">Параметры для создания таймера</param>
            /// <returns name="Timer">Таймер</returns>
            public Timer SetAll(Timer otherTimer) {
                seconds = otherTimer.seconds;
                target = otherTimer.target;
                type = otherTimer.type;
                OnLoadAction = otherTimer.OnLoadAction;
                OnSaveAction = otherTimer.OnSaveAction;
                OnTimeHasComeAction = otherTimer.OnTimeHasComeAction;
                return this;
            }

            /// <summary>
            /// Включает таймер
            /// </summary>
            public void Run() {
                // Adding a node that is already in a list would throw, so this check makes
                // repeated Run calls do nothing.
                if (node.List != activeTimers)
                    activeTimers.AddLast(node);
            }

            /// <summary>
            ///  Включает таймер с определенным временем
            /// </summary>
            /// <param name="offset">с какого времени начинать отсчет</param>
            public void Run(float offset) {
                // The offset is applied only when starting. On a running timer, Run(offset)
                // changes nothing.
                if (node.List != activeTimers) {
                    seconds = offset;
                    activeTimers.AddLast(node);
                }
            }

            /// <summary>
            /// Выключает таймер
            /// </summary>
            public bool Disable() {
                LinkedList<Timer> list = node.List;
                // Returns false for a timer that is already inactive, including one removed
                // because it completed.
                if (list != activeTimers)
                    return false;

                list.Remove(node);
                return true;
            }

            // Вызываются в GlobalTimeCounter
            public void OnSave() {
                if (OnSaveAction != null)
                    OnSaveAction(this);
            }
            public void OnLoad() {
                if (OnLoadAction != null)
                    OnLoadAction(this);
            }
            public void OnTimeHasCome() {
                if (OnTimeHasComeAction != null)
                    OnTimeHasComeAction(this);
            }

            /// <summary>
            /// Создаёт таймер из строки. 
            /// Обязательные поля: Id, target.
            /// Дополнительное поля: seconds сколько уже прошло, type тип таймера по TimerType
            /// </summary>
            /// <param name="str">Cтрока представляющая таймер. Вводятся следующие параметры Id/seconds/target/type</param>
            /// <returns name="Timer">Таймер</returns>
            public static Timer Parse(string str) {
                // The id may not contain '/', because it would change the field count of the saved
                // string.
                string[] data = str.Split(new char[] { '/' });

                string id = null;
                float seconds = 0, target = 0;
                int type = 0;
                bool serverTime = false;

                switch (data.Length) {
                    // Пример строки "id/seconds/target/type"
                    case 4: 
                        // обязательно должен быть Id , id != null && id != ""
                        // обязательный параметр target, должен быть числом
                        id = data[0];
                        if (id == null || id.Length == 0)
                            return logError("(2ab584-4-1) Wrong ID, strs.Length:4, str:" + str);

                        if (!float.TryParse(data[1], out seconds))
                            return logError("(2ab584-4-2) Wrong seconds, strs.Length:4, str:" + str);

                        if (!float.TryParse(data[2], out target))
                            return logError("(2ab584-4-3) Wrong target, strs.Length:4, str:" + str);

                        if (!int.TryParse(data[3], out type))
                            return logError("(2ab584-4-4) Wrong type, strs.Length:4, str:" + str);

                        // Undefined numbers such as 5 are rejected so the cast below always yields
                        // a named TimerType.
                        if (!Enum.IsDefined(typeof(TimerType), type))
                            return logError("(2ab584-4-5) Wrong ID, strs.Length:4, str:" + str);
                        break;

                    // Пример строки "id/target/Local"
                    case 3: 
                        // обязательно должен быть Id , id != null && id != ""
                        // обязательный параметр target, должен быть числом
                        id = data[0];
                        if (id == null || id.Length == 0)
                            return logError("(2ab584-3-1) Wrong ID, strs.Length:3, str:" + str);

                        if (!float.TryParse(data[1], out target))
                            return logError("(2ab584-3-2) Wrong target, strs.Length:3, str:" + str);

                        if (!bool.TryParse(data[2], out serverTime))
                            return logError("(2ab584-3-3) Wrong type, strs.Length:3, str:" + str);
                        seconds = 0;
                        // The legacy flag maps true to ServerTime and false to LocalTime.
                        type = (int)(serverTime ? TimerType.ServerTime : TimerType.LocalTime);
                        break;

                    // Пример строки "id/target"
                    case 2: 
                        // обязательно должен быть Id , id != null && id != ""
                        // обязательный параметр target, должен быть числом
                        id = data[0];
                        if (id == null || id.Length == 0)
                            return logError("(2ab584-2-1) Wrong ID, strs.Length:2, str:" + str);

                        if (!float.TryParse(data[1], out target))
                            return logError("(2ab584-2-2) Wrong target, strs.Length:2, str:" + str);
                        seconds = 0;
                        // Two-field strings default to LocalTime.
                        type = 1;
                        break;

                    // Пример строки ""
                    default: return logError("(2ab584-0-0) Wrong Length, str:" + str);
                }

                Debug.LogFormat("(2ab584-0-1) Create new Timer. id:{0}, seconds:{1}, target:{2}, type:{3}", id, seconds, target, type);
                // The parsed timer is a temporary value holder with no callbacks. Callers copy its
                // values onto the registered instance.
                return new Timer(id) { seconds = seconds, target = target, type = (TimerType) type };
            }

            public override String ToString() {
                // Writes the four-field form that Parse reads back. Float text uses the current
                // culture both ways, so a device switching to comma decimals can fail to parse.
                return string.Format("{0}/{1}/{2}/{3}", Id, seconds, target, (int) type);
            }

            public string RemainingToHHMMSS() {
                return TextFormatter.FormatTimeHhmmss(Remaining);
            }

            private static Timer logError(string message) {
                Debug.LogError(message);
                return null;
            }
        }
    }
}
