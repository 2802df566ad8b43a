using System.Collections;
using UnityEngine;

namespace RC2
{
    public partial class MainMenuPlaneGenerator
    {
        /// <summary>
        /// The visible planes are hidden, then after startPauseTime each is shown and entered in
        /// turn, intervalTime apart. Tiles added meanwhile wait in stackToOpen and slide in after.
        /// </summary>
        private IEnumerator open()
        {
            isOpening = true;

            for (int i = scrollManager.LeftVisiblePlane; i <= scrollManager.RightVisiblePlane; i++)
            {
                planes[i].gameObject.SetActive(false);
            }

            yield return new WaitForSeconds(startPauseTime);
            for (int i = scrollManager.LeftVisiblePlane; i <= scrollManager.RightVisiblePlane; i++)
            {
                planes[i].gameObject.SetActive(true);
                planes[i].OnEnter();
                yield return new WaitForSeconds(intervalTime);
            }

            isOpening = false;

            if (!isNewPlaneOpening)
                yield return openAllNewPlanes();
        }
    }
}
