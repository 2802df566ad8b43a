using System;

namespace RC.DataItem
{
    /// <summary>
    /// A dated special event (Halloween, Xmas). CoreData.FindSpecialEvent finds its state from
    /// the network time and raises the callbacks; wasActive tells whether the last run saw it
    /// active.
    /// </summary>
    public class SpecialEventItem
    {
        public string EventName { get; set; }
        /// <summary>
        /// tk2d sprite id of the event's icon.
        /// </summary>
        public int IconID { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }

        /// <summary>
        /// The loot dropped on the event's levels; null when it has none.
        /// </summary>
        public DailySpecialLoot Loot { get; set; }

        /// <summary>
        /// TextPresets key announced on the start day; empty sends no notification.
        /// </summary>
        public string NotificationText { get; set; } = string.Empty;

        /// <summary>
        /// TextPresets key of the message shown with the end-of-event gift.
        /// </summary>
        public string CongratulationsText { get; set; } = TextPresets.Congratulations;

        /// <summary>
        /// The gift handed out when the player finishes the event.
        /// </summary>
        public SpecialEventGift EventGift { get; set; } = new SpecialEventGift();

        /// <summary>
        /// Running now, as CoreData found it; the first read of a session finds it, so the menu
        /// knows it when it first opens.
        /// </summary>
        public bool IsActive
        {
            get { return CoreData.EventActive(EventName); }
        }

        public Action<SpecialEventItem, bool> OnEventIsActive = (specialEventItem, wasActive) => { };
        public Action<SpecialEventItem, bool> OnEventJustEnded = (specialEventItem, wasActive) => { };
        /// <summary>
        /// The event's timer button is shown only when this is set.
        /// </summary>
        public Action<SpecialEventItem> OnSpecialEventTimerButtonClick;

        public void EventIsActive(bool wasActive)
        {
            if (OnEventIsActive != null)
            {
                OnEventIsActive(this, wasActive);
            }
        }

        public void EventJustEnded(bool wasActive)
        {
            if (OnEventJustEnded != null)
            {
                OnEventJustEnded(this, wasActive);
            }
        }

        // Nothing to raise: CoreData's active list, which IsActive reads, leaves the event out.
        public void EventHasAlreadyPassed()
        {
        }

        public void EventIsNotEvenStarted()
        {
        }
    }
}
