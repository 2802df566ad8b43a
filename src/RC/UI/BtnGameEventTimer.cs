/*
 * A button that shows the time left until a game event ends and opens that event's info popup when
 * tapped. SetContent supplies the event and its icon. After that, Update recomputes the countdown
 * every frame until it reaches zero, and then the button deactivates itself. Taps use the same 10
 * pixel drift test as the purchase button.
 */
using UnityEngine;
using System;
using RC.DataItem;

namespace RC.UI
{
    //Кнопка счетчика игрового события.
    public class BtnGameEventTimer : BaseButton
    {
        [SerializeField]
        private ShadowTextMesh timerTextMesh;
        [SerializeField]
        private tk2dSprite iconEvent;

        private bool isClicked = false;
        private Vector3 startClickPosition;

        private RC.DataItem.GameEvent gameEvent;

        private const float mouseMoveOffset = 10f;

        protected override void Update()
        {
            base.Update();
            updateTimer();
        }

        //Установка события игры и загрузка иконки.
        public void SetContent(RC.DataItem.GameEvent gameEvent)
        {
            this.gameEvent = gameEvent;
            // The event must be non-null here; its banner sprite is applied before the first
            // countdown refresh.
            iconEvent.SetSprite(this.gameEvent.SpriteBannerID);
            updateTimer();
        }

        protected override void onBtnDown(tk2dUIItem item)
        {
            base.onBtnDown(item);
            startClickPosition = Input.mousePosition;
            isClicked = true;
        }

        protected override void onBtnUp(tk2dUIItem item)
        {
            base.onBtnUp(item);
            if (isClicked)
            {
                Vector3 currentMousePosition = Input.mousePosition;
                if (Math.Abs(currentMousePosition.x - startClickPosition.x) < mouseMoveOffset)
                {
                    if (Math.Abs(Input.mousePosition.y - startClickPosition.y) < mouseMoveOffset)
                    {
                        sendOnButtonClickEvent(this);
                        //Открыытие попап с информацией об игровом событии
                        SplashController.Instance.splashGameEventInfo.OpenSplash();
                        SplashController.Instance.splashGameEventInfo.SetContent(gameEvent);
                        
                    }
                }
            }
            isClicked = false;
        }

        //Обновление таймера.
        private void updateTimer()
        {
            // Until SetContent supplies an event, the countdown does nothing.
            if (gameEvent != null)
            {
                DateTime dataSampleCache;
                // The event ends where the run that started last by now ends.
                dataSampleCache = gameEvent.EndOfLastStart(DateTime.Now);
                TimeSpan timeRemaining = dataSampleCache - DateTime.Now;
                // A remaining time of zero or less deactivates the GameObject, which also stops
                // Update and with it the countdown.
                if (timeRemaining.TotalSeconds > 0)
                {
                    string timeRemainingFormat = TextFormatter.FormatTimeHhmmss(timeRemaining);
                    // Comparing with the text already shown avoids calling setText every frame
                    // when the formatted time has not changed.
                    if (!timeRemainingFormat.Equals(timerTextMesh.text))
                    {
                        timerTextMesh.setText(timeRemainingFormat);
                    }
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
