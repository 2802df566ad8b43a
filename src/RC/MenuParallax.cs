/*
 * Scrolls the main menu background as a parallax that follows the position of
 * MotionObjectTransform. On Start it moves itself to positionOnScene, tiles each layer's sprite
 * with clones so the row covers the screen, and records each layer's rest position. In every frame
 * where the tracked object has moved, each layer is shifted from its rest position by the object's
 * position times the layer's negated speed coefficients. For layers with a sprite, the x shift is
 * wrapped so the tiles seem to scroll without end.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RC
{
    /// <summary>
    /// Задний фон в маин меню.
    /// </summary>
    public class MenuParallax : MonoBehaviour
    {
        public Transform MotionObjectTransform;

        [Space]
        [SerializeField] private Layer[] layers;

        [Space]
        [SerializeField] private Vector3 positionOnScene = new Vector3(0, 0, 20);

        /// <summary>
        /// SpeedCoeff scales the tracked position on each axis. DefaultPosition is filled in Start,
        /// and numberOfSprites counts the original sprite plus its clones.
        /// </summary>
        [System.Serializable]
        private class Layer
        {
            [SerializeField] public Transform LayerTransform;
            [SerializeField] public tk2dBaseSprite Sprite;
            [SerializeField] public Vector2 SpeedCoeff;
            [HideInInspector] public Vector3 DefaultPosition;
            [HideInInspector] public int numberOfSprites;
        }

        private Vector2 lastMotionObjectPozition = new Vector2();

        void Start()
        {
            transform.localPosition = positionOnScene;
            generateLRSprite(); // генерируем задний и передний спрайт под бесконечный скроллинг
            saveDefaultPositionBg(); //сохраняем базовые позиции
        }

        void Update()
        {
            // Vector2.Equals compares exactly. The stored value starts at zero, so an object
            // resting at the origin moves nothing until it leaves the origin.
            if (!lastMotionObjectPozition.Equals((Vector2)MotionObjectTransform.position))
            {
                moveSprites();
            }
        }

        void saveDefaultPositionBg()
        {
            foreach (Layer layer in layers)
            {
                layer.DefaultPosition = layer.LayerTransform.localPosition;
            }
        }

        void generateLRSprite()
        {
            tk2dBaseSprite newLRSprite;
            List<tk2dBaseSprite> sprites = new List<tk2dBaseSprite>();
            foreach (Layer layer in layers)
            {
                if (layer.Sprite == null) { continue; }
                tk2dBaseSprite oldSprite = layer.Sprite;
                float oldLrSpriteWidth = oldSprite.GetBounds().extents.x * 2;
                Vector3 oldSpritePosition = oldSprite.transform.position;
                sprites.Clear();
                sprites.Add(oldSprite);
                
                // Sprite width is twice the bounds extent. Example: a screen of 10 units and a
                // width of 3 gives 10 > 6, so ceil(3.33) + 1 = 5 sprites; a width of 6 falls back
                // to 3.
                if(CameraConfig.ScreenWidthPerUnits > 2 * oldLrSpriteWidth)
                {
                    layer.numberOfSprites = (int)Mathf.Ceil(CameraConfig.ScreenWidthPerUnits / oldLrSpriteWidth) + 1;
                }
                else
                {
                    layer.numberOfSprites = 3;
                }

                for(int i = 0; i < layer.numberOfSprites -1 ; i++)
                {
                    newLRSprite = Instantiate(oldSprite) as tk2dBaseSprite;
                    newLRSprite.transform.parent = oldSprite.transform.parent;
                    sprites.Add(newLRSprite);
                }

                for(int i = 0; i < sprites.Count; i++)
                {
                    newLRSprite = sprites[i];
                    // The original moves one width to the left and each copy sits one width
                    // further right. With 3 sprites at x0 and width w, they end up at x0 - w, x0
                    // and x0 + w.
                    newLRSprite.transform.position = new Vector3(oldSpritePosition.x + i * oldLrSpriteWidth - oldLrSpriteWidth, oldSpritePosition.y, oldSpritePosition.z);
                }
            }
        }

        void moveSprites()
        {
            Vector3 velocity;
            foreach (Layer layer in layers)
            {
                Vector2 spriteSpeed = layer.SpeedCoeff;
                velocity = new Vector3(-spriteSpeed.x * MotionObjectTransform.position.x, -spriteSpeed.y * MotionObjectTransform.position.y);

                if(layer.Sprite != null)
                {
                    float xLimit = layer.Sprite.GetBounds().extents.x;

                    // C# % keeps the sign of the dividend, so both branches land within one
                    // half-width h of zero. With h = 5, -12 gives -2 + 5 = 3 and 12 gives 2 - 5 =
                    // -3. Layers without a sprite, and every y shift, stay unwrapped.
                    if (velocity.x < 0)
                    {
                        velocity.x = velocity.x % (2 * xLimit) + xLimit;
                    }
                    else
                    {
                        velocity.x = velocity.x % (2 * xLimit) - xLimit;
                    }
                }
                layer.LayerTransform.localPosition = layer.DefaultPosition + velocity;
            }

            lastMotionObjectPozition = MotionObjectTransform.position;  // Для отслеживания изменений
        }
    }
}
