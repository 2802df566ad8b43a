using System;
using System.Collections.Generic;
using tk2dRuntime.TileMap;
using UnityEngine;
using UnityEngine.UI;

namespace RC2
{
    /// <summary>
    /// This class contains the display of points, which visualize which buildings scrolling page is located
    /// </summary>
    [Serializable]
    public class ScrollDots
    {
        /// <summary>
        /// Sprite ids in the dot sprite collection for the highlighted and the dimmed dot.
        /// </summary>
        private const int PAGE_DOT_ENABLE = 7;
        private const int PAGE_DOT_DISABLE = 9;


        [SerializeField]
        tk2dSprite pageDotPref;

        [SerializeField]
        Transform pageDotsContainer;

        [SerializeField]
        protected float spaceBetweenDots = 1;
        
        List<tk2dSprite> pageDots = new List<tk2dSprite>();

        int numberOfDotPageCache = 1;

        int currentDotPageCache = 0;

        public int currentDotPage
        {
            get { return currentDotPageCache; }
            set
            {
                // If the object is loaded from AssetBundle, then gives an error empty link transform, reference only at runtime
                if (pageDotsContainer == null) 
                {
                    currentDotPageCache = 0;
                    return;
                }

                // The old dot is dimmed before the index changes, so exactly one dot is lit; the
                // value must lie below the number of created dots or the list index throws.
                pageDots[currentDotPageCache].SetSprite(PAGE_DOT_DISABLE);
                currentDotPageCache = value;
                pageDots[currentDotPageCache].SetSprite(PAGE_DOT_ENABLE);
            }
        }
   
        /// <summary>
        /// Number of pages in the current category
        /// </summary>
        public int NumberOfDotPage
        {
            get { return numberOfDotPageCache; }
            set
            {
                // If the object is loaded from AssetBundle, then gives an error empty link transform, reference only at runtime
                if (pageDotsContainer == null)
                    return; 

                // Dots are only ever created and never destroyed; surplus ones are hidden further
                // down and reused later.
                while (value > pageDots.Count)
                {
                    var dot = GameObject.Instantiate(pageDotPref);
                    dot.transform.parent = pageDotsContainer;
                    pageDots.Add(dot);
                }

                numberOfDotPageCache = value;

                // With one page or none the dot row is hidden, since a single dot tells the user
                // nothing.
                if (numberOfDotPageCache <= 1)
                {
                    pageDotsContainer.gameObject.SetActive(false);
                    return;
                }
                 
                pageDotsContainer.gameObject.SetActive(true);


                // Draw dots on the screen and align them horizontally
                for (int i = 0; i < numberOfDotPageCache; i++)
                {
                    pageDots[i].gameObject.SetActive(true);

                    // Dots are centred on the container: with 4 pages and spacing 1 the x
                    // positions are -1.5, -0.5, 0.5, 1.5.
                    float localX = (i - (numberOfDotPageCache - 1) / 2.0f) * spaceBetweenDots;
                    pageDots[i].transform.localPosition = new Vector3(localX, 0, 0);
                }

                // Hide unused dots
                for (int i = numberOfDotPageCache; i < pageDots.Count; i++)
                {
                    pageDots[i].gameObject.SetActive(false);
                }
            }
        }
        
        public void UpdateScrollDots(float scrollPosition)
        {
            int lastDot = Mathf.Min(numberOfDotPageCache, pageDots.Count) - 1;
            if(lastDot >= 0)
                currentDotPage = Mathf.Clamp((int)Mathf.Round(scrollPosition * (numberOfDotPageCache - 1)), 0, lastDot);
        }
    }
}
