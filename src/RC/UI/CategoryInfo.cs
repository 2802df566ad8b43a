/*
 * Links a plane category and a sprite name to a click callback.
 */
using System;

namespace RC.UI
{
    class CategoryInfo
    {
        public PlaneGetEquipment.PlaneCategory Category;
        public string SpriteName;
        public Action<PlaneShopCategory> OnClick;
    }
}
