using System;

namespace RC.DataItem
{
    /// <summary>
    /// A dated special event (Halloween, Xmas). CoreData.FindSpecialEvent drives its state from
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

        public bool IsActive { get; private set; }

        public Action<SpecialEventItem, bool> OnEventIsActive = (specialEventItem, wasActive) => { };
        public Action<SpecialEventItem, bool> OnEventJustEnded = (specialEventItem, wasActive) => { };
        /// <summary>
        /// The event's timer button is shown only when this is set.
        /// </summary>
        public Action<SpecialEventItem> OnSpecialEventTimerButtonClick;

        public void EventIsActive(bool wasActive)
        {
            IsActive = true;
            if (OnEventIsActive != null)
            {
                OnEventIsActive(this, wasActive);
            }
        }

        public void EventJustEnded(bool wasActive)
        {
            IsActive = false;
            if (OnEventJustEnded != null)
            {
                OnEventJustEnded(this, wasActive);
            }
        }

        public void EventHasAlreadyPassed()
        {
            IsActive = false;
        }

        public void EventIsNotEvenStarted()
        {
            IsActive = false;
        }
    }
}
