using UnityEngine;

namespace RC.Level
{
    /// <summary>
    /// The game scene's background layers. When a level scene is loaded they take its sprites
    /// (CoreDataShop.LevelConfig, read by LevelInitial); a layer the level lacks keeps its own.
    /// </summary>
    public class BackgroundLoader : MonoBehaviour
    {
        [SerializeField] private tk2dSlicedSprite skySliced;
        [SerializeField] private tk2dSprite skyObject;
        [SerializeField] private tk2dSlicedSprite md1Sliced;
        [SerializeField] private tk2dSprite md1;
        [SerializeField] private tk2dSlicedSprite md2Sliced;
        [SerializeField] private tk2dSprite md2;
        [SerializeField] private tk2dSlicedSprite md3Sliced;
        [SerializeField] private tk2dSprite md3;

        private void OnEnable()
        {
            // Subscribe and then catch up. A scene enabled after the level was initialised still
            // gets the level's sprites, and one enabled before gets them from the event.
            LevelInitial.LevelMapWasInit += levelMapWasInit;
            if (LevelInitial.WasInit)
                levelMapWasInit(LevelInitial.Instance);
        }

        private void OnDisable()
        {
            LevelInitial.LevelMapWasInit -= levelMapWasInit;
        }

        private void levelMapWasInit(LevelInitial level)
        {
            var config = CoreDataShop.LevelConfig;
            // Without a level config, every layer keeps the sprites set in the scene.
            if (config == null)
                return;
            setSprite(skySliced, config.IdSkySlicedSprite);
            setSprite(skyObject, config.IdSkyObjectSprite);
            setSprite(md1Sliced, config.IdMd1SlicedSprite);
            setSprite(md1, config.IdMd1Sprite);
            setSprite(md2Sliced, config.IdMd2SlicedSprite);
            setSprite(md2, config.IdMd2Sprite);
            setSprite(md3Sliced, config.IdMd3SlicedSprite);
            setSprite(md3, config.IdMd3Sprite);
        }

        private static void setSprite(tk2dBaseSprite sprite, int id)
        {
            // A negative id means the level has no sprite for that layer. An unassigned field is
            // skipped as well.
            if (sprite != null && id >= 0)
                sprite.SetSprite(id);
        }
    }
}
