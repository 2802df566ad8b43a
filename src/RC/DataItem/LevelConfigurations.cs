using RC.Level;

namespace RC.DataItem
{
    /// <summary>
    /// Sprite ids of the background layers of the loaded level: three middle distances and the
    /// sky, each a sliced sprite and a plain one. They are read from the level scene, whose layer
    /// objects are named after the layer (Md1, Md2, Md3, SkyObject, Sky); -1 when a layer is
    /// missing.
    /// </summary>
    public class LevelConfigurations
    {
        public int IdMd1SlicedSprite = -1;
        public int IdMd1Sprite = -1;
        public int IdMd2SlicedSprite = -1;
        public int IdMd2Sprite = -1;
        public int IdMd3SlicedSprite = -1;
        public int IdMd3Sprite = -1;
        public int IdSkyObjectSprite = -1;
        public int IdSkySlicedSprite = -1;

        public LevelConfigurations(LevelInitial level)
        {
            if (level == null) return;

            foreach (tk2dBaseSprite sprite in level.GetComponentsInChildren<tk2dBaseSprite>(true))
            {
                string name = sprite.gameObject.name.ToLowerInvariant();
                bool sliced = sprite is tk2dSlicedSprite;
                int id = sprite.spriteId;

                if (name.StartsWith("md1"))
                {
                    if (sliced) IdMd1SlicedSprite = id; else IdMd1Sprite = id;
                }
                else if (name.StartsWith("md2"))
                {
                    if (sliced) IdMd2SlicedSprite = id; else IdMd2Sprite = id;
                }
                else if (name.StartsWith("md3"))
                {
                    if (sliced) IdMd3SlicedSprite = id; else IdMd3Sprite = id;
                }
                else if (name.StartsWith("skyobject"))
                {
                    IdSkyObjectSprite = id;
                }
                else if (name.StartsWith("sky") && sliced)
                {
                    IdSkySlicedSprite = id;
                }
            }
        }
    }
}
