/*
 * Represents one main menu tile. SetContent fills its name, background sprite, text colors and
 * click callback, SetInfoText fills the line under the title, and clicks on the base item reach
 * the stored callback only while the tile is enabled.
 */
using System;
using RC.UI;
using UnityEngine;

namespace RC2
{
    [AddComponentMenu("RC2/MainMenu/MainMenuPlane")]
    public class MainMenuPlane : RC2StandartPlane
    {
        [Header("MainMenuPlane")]
        [SerializeField]
        private ShadowTextMesh titleText;
        [SerializeField]
        public ShadowTextMesh InfoText;

        private Action onClick;

        /// <summary>
        /// Fixed tile width in world units, independent of content.
        /// </summary>
        public override float Width { get { return 5.3f; } }
         
        protected override void OnEnable()
        {
            base.OnEnable();

            item.OnClick += click;
        }
        
        protected override void OnDisable()
        {
            base.OnDisable();

            item.OnClick -= click;
        }

        public void SetContent(string nameOfGame, string spriteName, Color textСontourColor, Color textGradientColor, Action onClick)
        {
            // Sets the GameObject's own name, not just the title text.
            name = nameOfGame;

            backgroundSprite.SetSprite(spriteName);

            // Title and info share one color pair: the contour color goes to the shadow mesh and
            // the gradient color to the main mesh's second color.
            titleText.ShadowMesh.color = textСontourColor;
            titleText.MainMesh.color2 = textGradientColor;

            InfoText.ShadowMesh.color = textСontourColor;
            InfoText.MainMesh.color2 = textGradientColor;

            this.onClick = onClick;
            
            titleText.setText(nameOfGame);
        }

        public void SetInfoText(string info)
        {
            if (info == null)
                InfoText.setText(string.Empty);
            else
                InfoText.setText(info);
        }

        private void click()
        {
            // The callback is not invoked directly but handed to RC2Utill.WaitAndInvokeAction with
            // a 0.1 second delay; a null onClick is passed on as is.
            RC2Utill.WaitAndInvokeAction(this, 0.1f, onClick);
        }
    }
}
