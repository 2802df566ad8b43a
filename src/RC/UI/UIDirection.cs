/*
 * Lays out UI elements in a single row or column and reports the block's offset for an anchor.
 * calculatePositions walks the children once, summing sizes and margins along the growth axis and
 * keeping the largest size across it. It returns each child's centre and the total size, and each
 * public calculator unpacks one of these.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RC.UI
{
    public class UIDirection
    {
        //USAGE: UIDirection.DirectionDelta[growthDirection]
        public static Dictionary<UIGrowthDirection, Vector3> DirectionDelta = new Dictionary<UIGrowthDirection, Vector3>()
        {
            {UIGrowthDirection.Right, Vector3.right},
            {UIGrowthDirection.Left, Vector3.left},
            {UIGrowthDirection.Down, Vector3.down},
            {UIGrowthDirection.Up, Vector3.up}
        };
        
        //USAGE: UIDirection.AnchorDelta[anchorPoint]
        public static Dictionary<tk2dBaseSprite.Anchor, Vector3> AnchorDelta = new Dictionary<tk2dBaseSprite.Anchor,Vector3>()
        {
            {tk2dBaseSprite.Anchor.UpperLeft, Vector3.zero},
            {tk2dBaseSprite.Anchor.UpperRight, Vector3.left},
            {tk2dBaseSprite.Anchor.UpperCenter, Vector3.left * 0.5f},
            {tk2dBaseSprite.Anchor.MiddleLeft, Vector3.down * 0.5f},
            {tk2dBaseSprite.Anchor.MiddleRight, Vector3.down * 0.5f + Vector3.left},
            {tk2dBaseSprite.Anchor.MiddleCenter, (Vector3.down + Vector3.left) * 0.5f},
            {tk2dBaseSprite.Anchor.LowerLeft, Vector3.down},
            {tk2dBaseSprite.Anchor.LowerRight, Vector3.down + Vector3.left},
            {tk2dBaseSprite.Anchor.LowerCenter, Vector3.down + Vector3.left * 0.5f}
        };

        /// <summary>
        /// Rewrites the array in place so that x and y of each later entry are relative to entry 0,
        /// which itself stays unchanged; z is untouched. For example, [(2,3),(5,7)] becomes
        /// [(2,3),(3,4)]. Arrays of zero or one element come back unchanged.
        /// </summary>
        public static Vector3[] NormalizePositions(Vector3[] source)
        {
            for (var i = 1; i < source.Length; i++)
            {
                source[i].x -= source[0].x;
                source[i].y -= source[0].y;
            }

            return source;
        }

        public static Vector3[] CalculateChildrenPositions(IUIElement[] children, UIGrowthDirection growthDirection, float margin = 0)
        {
            // The anchor does not affect positions; LowerLeft here only fills the shared
            // parameter.
            var res = calculatePositions(children, growthDirection, tk2dBaseSprite.Anchor.LowerLeft, margin);
            var stackPositions = (Vector3[])res[0];

            return stackPositions;
        }
        
        public static Vector3 CalculateAnchorPosition(IUIElement[] children, UIGrowthDirection growthDirection, tk2dBaseSprite.Anchor anchorPoint, float margin = 0)
        {
            var res = calculatePositions(children, growthDirection, anchorPoint, margin);
            // Returns the scaled total size. For example, a 7 by 3 block with anchor LowerRight
            // gives (-7,-3,0), and with MiddleCenter gives (-3.5,-1.5,0).
            var size = (Vector3)res[1];
            
            return size;
        }
        
        private static List<object> calculatePositions(IUIElement[] children, UIGrowthDirection growthDirection, tk2dBaseSprite.Anchor anchorPoint, float margin = 0)
        {
            Vector3[] stackPositions = new Vector3[children.Length];

            float maxH = 0f;
            float maxW = 0f;

            for (int i = 0; i < children.Length; i++)
            {
                // The margin is added only between children, never before the first or after the
                // last.
                if (i > 0)
                {
                    switch (growthDirection)
                    {
                        case UIGrowthDirection.Left:
                        case UIGrowthDirection.Right: maxW += margin; break;
                        case UIGrowthDirection.Down:
                        case UIGrowthDirection.Up: maxH += margin; break;
                    }
                }
                // Each position is the child's centre along the growth axis; the other axis is
                // multiplied by zero. Example with growth Right, margin 1 and children 2x1 and
                // 4x3: the first centre is (1,0,0), maxW becomes 2, then 3 with the margin, and
                // the second centre is (5,0,0), leaving a 7 by 3 block.
                stackPositions[i] = Vector3.Scale(new Vector3((maxW + children[i].Width / 2), (maxH + children[i].Height / 2), 0), DirectionDelta[growthDirection]);


                switch (growthDirection)
                {
                    case UIGrowthDirection.Left:
                    case UIGrowthDirection.Right:
                        maxW += children[i].Width;
                        maxH = Mathf.Max(maxH, children[i].Height);
                        break;
                    case UIGrowthDirection.Down:
                    case UIGrowthDirection.Up:
                        maxW = Mathf.Max(maxW, children[i].Width);
                        maxH += children[i].Height;
                        break;
                }
            }
            

            List<object> stackData = new List<object>();
            stackData.Add(stackPositions);
            // Callers unpack index 0 as Vector3[] and index 1 as Vector3, so this order must be
            // kept. An anchor missing from AnchorDelta throws KeyNotFoundException. With no
            // children the size is zero.
            stackData.Add(Vector3.Scale(new Vector3(maxW, maxH), AnchorDelta[anchorPoint]));
            
            return stackData;
        }
    }
}
